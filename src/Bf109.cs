/*
 * Sets the Bf109 enemy's sprite, points, speed, Radius, guns and health; points, speed and Radius
 * scale with Modifier, and the sprite's size with Inverse.
 */
using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload {
    public class Bf109 : Enemy {
        public Bf109(int aDifficulty)
            : base(aDifficulty, "Sprites/Bf-109-d", Color.White) {
            // The common light fighter: small, quick to turn and worth little.
            Points = (int)(350 * Modifier);
            Sprite.Scale = new Vector2(0.27f * Inverse, 0.27f * Inverse);
            Sprite.Depth -= 0.002f;
            Speed = 4.2f * Modifier;
            // Radius is two thirds of a degree in radians, about 0.0116, before Modifier.
            Radius = 2f / 3 * (float)Math.PI / 180 * Modifier;
            // Ofensive
            Guns = 1;
            Damage = 1;
            Rate = 2;
            Heat = 0;
            CoolDown = 0;
            // Defensive
            Health = 1;
            HealthMax = 1;
        }
    }
}
