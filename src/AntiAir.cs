/*
 * Defines a stationary enemy with zero speed and radius, one gun, one hit point, Rate 3 and 100
 * points times Modifier. Its sprite is scaled by 0.21 times Inverse, and its depth is lowered by
 * 0.001.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class AntiAir : Enemy
    {
        // constructors
        public AntiAir(int aDifficulty) : base(aDifficulty, "Sprites/Anti-Air-d", Color.White, true)
        {
            // enemy fields
            Points = (int)(100.0f * Modifier);
            this.Sprite.Scale = new Vector2(0.21f * Inverse, 0.21f * Inverse);
            this.Sprite.Depth -= 0.001f;
            Speed = (0.0f * Modifier);
            Radius = (0.0f * Modifier);
            Guns = 1;
            Damage = 1;
            Rate = 3;
            Heat = 0;
            CoolDown = 0;
            Health = 1;
            HealthMax = 1;
        }
    }
}
