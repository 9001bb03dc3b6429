using System;
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    /// <summary>
    /// Dropped below the bomber. While Timer is 0 it falls: it glides up the view toward the bomb
    /// sights and shrinks away, then bursts through Hit and its blast counts while Timer is 1..10.
    /// </summary>
    public class Bomb : ExplodingProjectile
    {
        /// <summary>
        /// Frames of fall; at 2 units a frame the bomb lands on the sights, 100 units ahead.
        /// </summary>
        protected const int FallTime = 50;

        protected int fFallTimer;

        public Bomb() : base("Sprites/Bomb")
        {
            Size = 30.0f;
            SecondaryVelocity = new Vector2(2.0f * (float)Math.Sin(Engine.Camera.Rotation), -2.0f * (float)Math.Cos(Engine.Camera.Rotation));
            fFallTimer = 0;
        }

        public override void Update(GameTime aGameTime)
        {
            base.Update(aGameTime);

            if (Timer == 0)
            {
                fFallTimer++;
                Sprite.Scale = new Vector2(1.0f - 0.5f * fFallTimer / FallTime, 1.0f - 0.5f * fFallTimer / FallTime);

                if (fFallTimer == FallTime)
                {
                    SecondaryVelocity = Vector2.Zero;
                    Hit();
                }
            }
        }
    }
}
