/*
 * Configures the Me-262 enemy's stats and overrides tactic selection and attacking only to forward
 * to Enemy, so its behavior comes from the base class.
 */
using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload {
    public class Me262 : Enemy {
        public Me262(int aDifficulty)
            : base(aDifficulty, "Sprites/Me-262-d", Color.White) {
            // The int cast truncates any fraction, e.g. a Modifier of 1.25 gives 375 points.
            Points = (int)(300 * Modifier);
            Sprite.Scale = new Vector2(0.3075f * Inverse, 0.3075f * Inverse);
            Sprite.Depth -= 0.005f;
            Speed = 5.59f * Modifier;
            Radius = .5f * (float)Math.PI / 180 * Modifier;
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
        /// <summary>
        /// Runs Enemy's tactic choice unchanged.
        /// </summary>
        public override void SelectTactic(GameTime aGameTime, Sprite aTarget) {
            base.SelectTactic(aGameTime, aTarget);
        }
        public override void Attack(GameTime aGameTime, Sprite aTarget) {
            base.Attack(aGameTime, aTarget);
        }
    }
}
