using System.Linq;
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    /// <summary>
    /// One smoke or fire puff that interpolates its scale from StartingScale to EndingScale and
    /// fades its alpha to zero over LifeSpan updates.
    /// </summary>
    public class Particle
    {
        private Sprite fSprite;
        private int fLife;
        private int fLifeSpan;
        private Vector2 fStartingScale;
        private Vector2 fEndingScale;
        private bool fFire;

        public Particle(string aName)
        {
            Sprite = new TextureSprite(aName);
            Life = 0;
            LifeSpan = 0;
            StartingScale = Vector2.One;
            EndingScale = Vector2.One;
            Fire = false;
        }

        public void Update(GameTime aGameTime)
        {
            Vector2 scale = Vector2.Zero;

            Life++;
            // Life is incremented before this, so t runs from 1/LifeSpan up to exactly 1.0 on the
            // last update; a LifeSpan of 0 would divide by zero, so an emitted particle always
            // needs a positive LifeSpan.
            float t = (float)Life / (float)LifeSpan; // this fraction will range from 0.0f to 1.0f
            scale.X = (1.0f - t) * StartingScale.X + t * EndingScale.X;
            scale.Y = (1.0f - t) * StartingScale.Y + t * EndingScale.Y;

            // Depth drops from 0.5 towards 0.49 as the particle ages, so older particles sort
            // differently from fresh ones at the same spot.
            Sprite.Depth = 0.5f - 0.01f * t;
            Sprite.Scale = scale;

            float phase;

            // used to make particles visible first, then change color and fade out
            if (Fire)
            {
                // first quarter of life is flame
                if (Life < LifeSpan / 4)
                {
                    // Red stays full while green rises from 0 to 1 over the first quarter, taking
                    // the flame from red to yellow. Example: LifeSpan 40, Life 5 gives phase = 10
                    // and green 0.5.
                    phase = LifeSpan / 4.0f;
                    Sprite.Color = new Color(1.0f, Life / phase, 0.0f, 1.0f - t);
                }

                // second quarter of life is how it turns to smoke, it starts dark black and repidly gets bright
                else if (Life < LifeSpan/2)
                {
                    phase = LifeSpan / 4.0f;
                    // Subtracting one quarter restarts the ramp at black, reaching mid grey at the
                    // halfway point; alpha keeps falling with 1 - t throughout.
                    Sprite.Color = new Color((Life - phase) / phase, (Life - phase) / phase, (Life - phase) / phase, 1.0f - t);
                }

                // last half of life is smoke
                else
                {
                    Sprite.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f - t);
                }
            }
            
            // only smoke
            else
            {
                // first half of life is dark smoke black
                if (Life < LifeSpan / 2)
                {
                    phase = LifeSpan / 2.0f;
                    // Grey brightens from black to half brightness over the first half of life;
                    // the else branch then jumps to full white.
                    Sprite.Color = new Color(Life / phase, Life / phase, Life / phase, 1.0f - t);
                }

                // last half of life is smoke
                else
                {
                    Sprite.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f - t);
                }
            }
            
            Sprite.Update(aGameTime);
        }

        public void Draw(GameTime aGameTime)
        {
            // Life past LifeSpan is never drawn here.
            if (Life <= LifeSpan)
            {
                Sprite.Draw(aGameTime);
            }
        }

        //==========================================================================================
        // Properties
        //==========================================================================================
        public Sprite Sprite
        {
            get
            {
                return fSprite;
            }
            set
            {
                fSprite = value;
            }
        }

        public int Life
        {
            get
            {
                return fLife;
            }
            set
            {
                fLife = value;
            }
        }

        public int LifeSpan
        {
            get
            {
                return fLifeSpan;
            }
            set
            {
                fLifeSpan = value;
            }
        }

        public Vector2 StartingScale
        {
            get
            {
                return fStartingScale;
            }
            set
            {
                fStartingScale = value;
            }
        }

        public Vector2 EndingScale
        {
            get
            {
                return fEndingScale;
            }
            set
            {
                fEndingScale = value;
            }
        }

        public bool Fire
        {
            get
            {
                return fFire;
            }
            set
            {
                fFire = value;
            }
        }
    }
}
