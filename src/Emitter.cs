/*
 * Keeps a list of short-lived smoke and fire particles, creating them in EmitParticle and ageing
 * them once per Update until their lifespan runs out. EmitParticle sets each particle's lifespan,
 * flame flag, scale range and jittered position. Particle.Update then interpolates scale and
 * colour over that lifespan. Draw renders the sprite of each particle still in the list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    public class Emitter
    {
        public enum ParticleType
        {
            ENEMY_SMOKE,
            ENEMY_FIRE,
            B17_SMOKE,
            B17_FIRE,
        }

        private List<Particle> fParticles;

        public Emitter()
        {
            fParticles = new List<Particle>();
        }

        public void Update(GameTime aGameTime)
        {
            // Walks backwards so that RemoveAt does not shift an unvisited particle into the
            // current index. A particle is removed on the pass after its Life reaches LifeSpan.
            for (int i = fParticles.Count - 1; i >= 0; i--)
            {
                if (fParticles[i].Life < fParticles[i].LifeSpan)
                {
                    fParticles[i].Update(aGameTime);
                }
                else
                {
                    fParticles.RemoveAt(i);
                }
            }
        }

        public void Draw(GameTime aGameTime)
        {
            for (int i = 0; i < fParticles.Count; i++)
            {
                fParticles[i].Sprite.Draw(aGameTime);
            }
        }

        public void EmitParticle(ParticleType aParticleType, Vector2 aPosition, Vector2 aVelocity, float aRotation)
        {
            Particle particle = new Particle("Sprites/Smoke");

            switch (aParticleType)
            {
                case ParticleType.ENEMY_SMOKE:
                    // With Next(30) giving 0 to 29, the lifespan is 31 to 60 updates. A type not
                    // listed here keeps LifeSpan 0 and is removed on the first Update.
                    particle.LifeSpan = 60 - Engine.Random.Next(30);
                    break;
                case ParticleType.ENEMY_FIRE:
                    particle.LifeSpan = 60 - Engine.Random.Next(30);
                    particle.Fire = true;
                    break;
                case ParticleType.B17_SMOKE:
                    particle.LifeSpan = 60 - Engine.Random.Next(30);
                    break;
                case ParticleType.B17_FIRE:
                    particle.LifeSpan = 60 - Engine.Random.Next(30);
                    particle.Fire = true;
                    break;
            }
            // Particle.Update grows the sprite from half size to double size over the particle's
            // life.
            particle.StartingScale = new Vector2(0.5f, 0.5f);
            particle.EndingScale = new Vector2(2.0f, 2.0f);
            // 10 - Next(21) spans -10 to 10, so each axis shifts by -5 to 5 in half-unit steps.
            aPosition.X += 0.5f * (10 - Engine.Random.Next(21));
            aPosition.Y += 0.5f * (10 - Engine.Random.Next(21));
            particle.Sprite.Position = aPosition;
            particle.Sprite.Velocity = aVelocity;
            particle.Sprite.Rotation = aRotation;
            particle.Sprite.Depth = 0.5f;
            particle.Sprite.Center();
            fParticles.Add(particle);
        }
    }
}
