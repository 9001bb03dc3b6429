/*
 * Sets up the Bf-110 enemy: Enemy loads its sprite, then the constructor overwrites the stats,
 * several scaled by Modifier.
 */
using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload {
    public class Bf110 : Enemy {
        public Bf110(int aDifficulty)
            : base(aDifficulty, "Sprites/Bf-110-d", Color.White) {
            Points = (int)(580 * Modifier);
            Sprite.Scale = new Vector2(0.3975f * Inverse, 0.3975f * Inverse);
            Speed = 3.48f * Modifier;
            // Two thirds of a degree converted to radians, about 0.0116, before Modifier scales
            // it.
            Radius = 2f / 3 * (float)Math.PI / 180 * Modifier;
            // Ofensive
            Guns = 1;
            Damage = 1;
            Rate = 2;
            Heat = 0;
            CoolDown = 0;
            // Defensive
            Health = 2;
            HealthMax = 2;
        }
    }
}
