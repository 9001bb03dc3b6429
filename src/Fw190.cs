using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload {
    public class Fw190 : Enemy {
        public Fw190(int aDifficulty)
            : base(aDifficulty, "Sprites/Fw-190-d", Color.White) {
            // A heavier fighter than the Bf109, with two guns and more armour.
            Points = (int)(450 * Modifier);
            Sprite.Scale = new Vector2(0.285f * Inverse, 0.285f * Inverse);
            Sprite.Depth -= 0.003f;
            Speed = 4.0f * Modifier;
            Radius = .5f * (float)Math.PI / 180 * Modifier;
            // Ofensive
            Guns = 2;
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
