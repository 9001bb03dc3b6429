/*
 * Serves as the base for fired shots. The constructor loads a named texture sprite at mid depth,
 * with sphere collision and one point of damage. Each Update advances the sprite and then shifts
 * it by SecondaryVelocity. Draw only forwards to the sprite. Hit does nothing here and can be
 * overridden by subclasses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Heavy_Payload
{
    public class Projectile
    {
        protected TextureSprite fSprite;
        protected Vector2 fSecondaryVelocity;
        protected int fDamage;
        protected int fTimer;

        public Projectile(string aName)
        {
            Sprite = new TextureSprite(aName);
            Sprite.Depth = 0.5f;
            Sprite.Collision = Heavy_Payload.Sprite.Collisions.Sphere;
            Sprite.CollisionScale =
            new Vector2(0.7071f, 0.7071f);
            Sprite.Center();
            SecondaryVelocity = Vector2.Zero;
            Damage = 1;
        }

        public virtual void Update(GameTime aGameTime)
        {
            Sprite.Update(aGameTime);
            // The offset is added once per call and is not scaled by elapsed time, so the
            // resulting speed depends on how often Update runs.
            Sprite.Position += SecondaryVelocity;
        }

        public virtual void Draw(GameTime aGameTime)
        {
            Sprite.Draw(aGameTime);
        }

        public virtual void Hit()
        {
        }

        public TextureSprite Sprite
        {
            get { return fSprite; }
            set { fSprite = value; }
        }

        public Vector2 SecondaryVelocity 
        {
            get { return fSecondaryVelocity; }
            set { fSecondaryVelocity = value; }
        }

        public int Damage
        {
            get { return fDamage; }
            set { fDamage = value; }
        }

        public int Timer
        {
            get { return fTimer;}
            set { fTimer = value;}
        }
    }
}
