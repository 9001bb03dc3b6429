/*
 * A stationary, unarmed ground enemy with one health point whose score and size scale with
 * difficulty.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    public class Bunker : Enemy
    {
        public Bunker(int aDifficulty)
            : base(aDifficulty, "Sprites/Bunker-d", Color.White, true)
        {
            // Difficulty 0 gives Modifier 0.75, so 18.75 truncates to 18 points; difficulty 17
            // gives the full 25.
            Points = (int)(25.0f * Modifier); //less enemies is best
            Sprite.Scale = new Vector2(0.18375f * Inverse, 0.18375f * Inverse);
            Sprite.Depth -= 0.001f; //go under dead only
            Speed = 0.0f * Modifier;
            Radius = 0.0f * Modifier;
            Guns = 0;
            Damage = 0;
            Rate = 0;
            Heat = 0;
            CoolDown = 0;
            Health = 1;
            HealthMax = 1;
        }
    }
}
