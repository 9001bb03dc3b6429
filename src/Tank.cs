/*
 * Configures the Tank enemy, which unlike the other types here passes true as Enemy's fourth
 * argument and is slowest, at base speed 1.
 */
using System;

using Microsoft.Xna.Framework;

namespace Heavy_Payload {
    public class Tank : Enemy {
        public Tank(int aDifficulty)
            : base(aDifficulty, "Sprites/Tank-d", Color.White, true) {
            Points = (int)(35 * Modifier);
            Sprite.Scale = new Vector2(0.18375f * Inverse, 0.18375f * Inverse);
            Sprite.Depth -= 0.002f;
            Speed = 1 * Modifier;
            Radius = .25f * (float)Math.PI / 180 * Modifier;
            // Ofensive
            Guns = 0;
            Damage = 0;
            Rate = 0;
            Heat = 0;
            CoolDown = 0;
            // Defensive
            Health = 1;
            HealthMax = 1;
        }
    }
}
