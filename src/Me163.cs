/*
 * Configures the Me-163 enemy, the fastest of these types at 5.96 before Modifier, with one hit
 * point and the highest base points.
 */
using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload {
    public class Me163 : Enemy {
        public Me163(int aDifficulty)
            : base(aDifficulty, "Sprites/Me-163-d", Color.White) {
            Points = (int)(900 * Modifier);
            Sprite.Scale = new Vector2(0.225f * Inverse, 0.225f * Inverse);
            // Shifts draw depth from the value Enemy assigned, so this sprite layers differently
            // from the others.
            Sprite.Depth -= 0.004f;
            Speed = 5.96f * Modifier;
            Radius = .5f * (float)Math.PI / 180 * Modifier;
            // Ofensive
            Guns = 1;
            Damage = 1;
            Rate = 1;
            Heat = 0;
            CoolDown = 0;
            // Defensive
            Health = 1;
            HealthMax = 1;
        }
    }
}
