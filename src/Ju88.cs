/*
 * Defines a moving enemy with two guns, four hit points, Rate 4 and 850 points. Its points, speed
 * (3.17) and radius are multiplied by Modifier, and its sprite scale of 0.4875 by Inverse.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class Ju88 : Enemy
    {
        // constructors
        public Ju88(int aDifficulty) : base(aDifficulty, "Sprites/Ju-88-d", Color.White, false)
        {
            // enemy fields
            Points = (int)(850.0f * Modifier);
            this.Sprite.Scale = new Vector2(0.4875f * Inverse, 0.4875f * Inverse);
            this.Sprite.Depth -= 0.001f;
            Speed = (3.17f * Modifier);
            Radius = (0.011635529f * Modifier);
            Guns = 2;
            Damage = 1;
            Rate = 4;
            Heat = 0;
            CoolDown = 0;
            Health = 4;
            HealthMax = 4;
        }
    }
}
