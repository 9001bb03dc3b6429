/*
 * Models one enemy per instance: a sprite, an edge-of-screen arrow with a distance label, its own
 * bullet list and a smoke emitter. The constructor turns difficulty into Modifier and Inverse,
 * which subclasses use to scale stats and sprite size. Each frame, Update sets visibility from the
 * distance to the camera. For a living enemy it then calls SelectTactic to steer by Pattern and
 * Attack to fire, and afterwards it moves bullets and the sprite. Hit lets incoming projectiles
 * lower Health, and Draw paints smoke, bullets, arrow, label and sprite in that order.
 */
using Microsoft.Xna.Framework;
using System;

namespace Heavy_Payload
{
    public class Enemy
    {
        protected float fModifier;
        protected float fInverse;

        protected int fPoints;

        protected TextureSprite fArrow;
        protected FontSprite fEta;

        protected TextureSprite fSprite;

        protected bool fGround;
        protected float fSpeed;
        protected float fRadius;

        protected int fHealth;
        protected int fHealthMax;

        protected int fGuns; //zero for noncombat, else more then zero
        protected int fDamage;
        protected int fRate;
        /// <summary>
        /// Frames left before the next volley within a burst; Attack counts this down before it
        /// touches the cool-down.
        /// </summary>
        protected int fTimer;
        /// <summary>
        /// Volleys fired in the current burst; when it reaches Rate the burst ends and the
        /// cool-down starts.
        /// </summary>
        protected int fHeat;
        /// <summary>
        /// Frames of rest after a burst, set to 60 * Rate * Guns when the burst ends.
        /// </summary>
        protected int fCoolDown;

        protected System.Collections.Generic.List<Projectile> fBullets;

        protected int fSmokeTimer;
        protected Emitter fSmokeEmitter;
        /// <summary>
        /// Shared by every enemy: the first non-anti-air volley that finds it false plays the gun
        /// sound and sets it true, so later volleys stay silent until it is cleared again.
        /// </summary>
        public static bool sfxPlayed = false;
        protected Audio fGunAudio;

        /// <summary>
        /// Movement pattern read by SelectTactic; PatternTimer counts frames within the 360-frame
        /// oval cycle and is ignored by the other patterns.
        /// </summary>
        protected Objective.Patterns fPattern;
        protected int fPatternTimer;

        /// <summary>
        /// An airborne enemy.
        /// </summary>
        public Enemy(int aDifficulty, string aName, Color aColor) : this(aDifficulty, aName, aColor, false)
        {
        }

        public Enemy(int aDifficulty, string aName, Color aColor, bool aGround)
        {
            // Difficulty 0 gives Modifier 0.75 and Inverse about 1.333; difficulty 17 gives 1.0
            // for both, so subclasses multiplying by Inverse draw easier enemies larger.
            Modifier = 0.75f + 0.25f * ((float)aDifficulty / 17.0f);
            Inverse = 1.0f / Modifier; //used primarily on scaling the object
            Points = 0;

            Arrow = new TextureSprite("Sprites/Enemy-Arrow");
            // Targets get a white arrow and label, all other enemies red, so the player can tell
            // objectives from threats.
            Arrow.Color = (this is Target) ? Color.White : Color.Red;
            Arrow.Scale = new Vector2(1.5f, 1.5f);
            Arrow.Depth = (this is Target) ? 0.32f : 0.33f;
            Arrow.Center();

            fEta = new FontSprite14("0");
            fEta.Color = (this is Target) ? Color.White : Color.Red;
            fEta.Depth = (this is Target) ? 0.32f : 0.33f;
            fEta.Center();

            Sprite = new TextureSprite(aName);
            Sprite.Color = aColor;
            Sprite.Scale = new Vector2(1f, 1f);
            // Ground units sit at depth 0.9 and air units at 0.45, keeping the two layers apart.
            Sprite.Depth = aGround ? 0.9f : 0.45f;
            Sprite.Shadow = true;
            Sprite.Collision = Heavy_Payload.Sprite.Collisions.Sphere;
            // 0.7071 is about 1/sqrt(2), shrinking the collision sphere relative to the sprite.
            Sprite.CollisionScale = new Vector2(0.7071f, 0.7071f);
            Sprite.Center();

            Ground = aGround;
            Speed = 0.0f;
            Radius = 0.0f;
            Guns = 0;
            Damage = 0;
            Rate = 0;
            fTimer = 0; //can fire as soon as its comes in range
            fHeat = 0; //only fires a few round, before taking a break
            fCoolDown = 0;
            Health = 0;
            HealthMax = 0;
            fBullets = new System.Collections.Generic.List<Projectile>();

            fSmokeTimer = 0;
            fSmokeEmitter = new Emitter();

            fGunAudio = new Audio("Fire");

            Pattern = Objective.Patterns.Static;
            PatternTimer = 0;
        }

        /// <summary>
        /// Runs once per frame. aTarget is the sprite that chasing enemies steer toward, and it is
        /// passed on to SelectTactic and Attack.
        /// </summary>
        public virtual void Update(GameTime aGameTime, Sprite aTarget)
        {
            Vector2 lPosition = Sprite.Position - Engine.Camera.Position;
            // The screen diagonal is the yardstick: half of it is the visibility radius, and the
            // same radius culls bullets below. On a 1920x1080 view it is about 2203, so the radius
            // is about 1101.
            float lMaxRange = Engine.Resolution.Length();
            float lLength = lPosition.Length();
            // Attack checks this flag, so an enemy beyond the visibility radius never fires.
            Sprite.Visible = lLength <= 0.5f * lMaxRange;
            Arrow.Visible = false;
            fEta.Visible = false;

            if (Health > 0) //alive
            {
                SelectTactic(aGameTime, aTarget);
                Attack(aGameTime, aTarget);

                // The arrow appears when the enemy is just past the visible radius, between 0.5
                // and 0.6 diagonals (about 1101 to 1322 units on 1920x1080), or at any distance
                // past it for a Target.
                if ((this is Target || lLength <= 0.6f * lMaxRange) && lLength >= 0.5f * lMaxRange)
                {
                    // Atan2(X, -Y) gives the angle measured clockwise from straight up, with
                    // screen Y growing downward. The arrow is then placed 360 units from the
                    // camera in that direction.
                    Arrow.Rotation = (float)Math.Atan2(lPosition.X, -lPosition.Y);
                    Arrow.Position = Engine.Camera.Position - new Vector2(-360.0f * (float)Math.Sin(Arrow.Rotation), 360.0f * (float)Math.Cos(Arrow.Rotation));
                    Arrow.Visible = true;

                    // The label shows how far past the visible radius the enemy is, truncated. An
                    // enemy 1200 units away on a 1920x1080 view reads 98.
                    fEta.Text = ((int)(lLength - 0.5f * lMaxRange)).ToString();
                    fEta.Rotation = (float)Math.Atan2(lPosition.X, -lPosition.Y);
                    // This offset points back toward the camera, so the label sits 330 units out,
                    // inside the arrow.
                    fEta.Position = Arrow.Position + new Vector2(-30.0f * (float)Math.Sin(Arrow.Rotation), 30.0f * (float)Math.Cos(Arrow.Rotation));
                    fEta.Center();
                    fEta.Visible = true;
                }
            }
            else //dead
            {
                // Dead enemies stop turning. Ground wrecks also stop moving, while air wrecks keep
                // their last velocity and shrink by 0.005 per frame.
                Sprite.RotationalVelocity = 0.0f;

                if (Ground)
                {
                    Sprite.Velocity = new Vector2(0.0f, 0.0f);
                }
                else
                {
                    Sprite.Scale = new Vector2(Sprite.Scale.X - 0.005f, Sprite.Scale.Y - 0.005f);
                }
            }

            // Below half health a living enemy emits smoke and a dead one emits fire, both
            // trailing against its velocity. HealthMax / 2 is integer division, so a HealthMax of
            // 1 gives 0 and only a dead enemy emits. The positive-scale test stops emission once
            // an air wreck has shrunk away.
            if (Health <= HealthMax / 2 && Sprite.Visible && Sprite.Scale.X > 0.0f && Sprite.Scale.Y > 0.0f)
            {
                fSmokeEmitter.EmitParticle(Health > 0 ? Emitter.ParticleType.ENEMY_SMOKE : Emitter.ParticleType.ENEMY_FIRE, Sprite.Position, -Sprite.Velocity, Sprite.Rotation);
            }

            // Iterating backwards lets RemoveAt drop a bullet without skipping the one that shifts
            // into its slot. Bullets keep flying after the enemy dies and are dropped once they
            // leave the visible radius around the camera.
            for (int i = fBullets.Count - 1; i >= 0; i--)
            {
                fBullets[i].Update(aGameTime);

                if (!fBullets[i].Sprite.Intersect(Engine.Camera.Position, 0.5f * lMaxRange))
                {
                    fBullets.RemoveAt(i);
                }
            }

            // The sprite moves only after SelectTactic has set this frame's velocity and turn
            // rate.
            Sprite.Update(aGameTime);
            fSmokeEmitter.Update(aGameTime);
        }

        public virtual void SelectTactic(GameTime aGameTime, Sprite aTarget)
        {
            // Static and any other unlisted pattern are left untouched, keeping whatever velocity
            // and turn rate the sprite already has. Every moving pattern sets velocity (0, -Speed)
            // and steers through RotationalVelocity, with Radius used as the turn rate.
            switch (Pattern)
            {
                case Objective.Patterns.CircleCW:
                {
                    this.Sprite.Velocity = new Vector2(0.0f, -Speed);
                    this.Sprite.RotationalVelocity = Radius;                    

                    break;
                }
                case Objective.Patterns.CircleCCW:
                {
                    this.Sprite.Velocity = new Vector2(0.0f, -Speed);
                    this.Sprite.RotationalVelocity = -Radius;                    

                    break;
                }
                case Objective.Patterns.OvalCW:
                {
                    this.Sprite.Velocity = new Vector2(0.0f, -Speed);
                    this.Sprite.RotationalVelocity = 0.0f;

                    // Within the 360-frame cycle the enemy turns only in frames 60 to 119 and 240
                    // to 299. The two equal turning windows join straight legs into an oval, each
                    // window totalling 60 * PI/60 = PI radians when RotationalVelocity is applied
                    // once per frame.
                    if ((PatternTimer >= 60 && PatternTimer < 120) || (PatternTimer >= 240 && PatternTimer < 300))
                    {
                        this.Sprite.RotationalVelocity = (float) Math.PI / 60.0f;
                    }

                    PatternTimer++;

                    if (PatternTimer == 360)
                    {
                        PatternTimer = 0;
                    }

                    break;
                }
                case Objective.Patterns.OvalCCW:
                {
                    this.Sprite.Velocity = new Vector2(0.0f, -Speed);
                    this.Sprite.RotationalVelocity = 0.0f;

                    if ((PatternTimer >= 60 && PatternTimer < 120) || (PatternTimer >= 240 && PatternTimer < 300))
                    {
                        this.Sprite.RotationalVelocity = -(float) Math.PI / 60.0f;
                    }

                    PatternTimer++;

                    if (PatternTimer == 360)
                    {
                        PatternTimer = 0;
                    }

                    break;
                }
                case Objective.Patterns.Waiting:
                {
                    // Holds still until the camera, not aTarget, comes within half a screen
                    // diagonal. It then switches to Chasing and never waits again.
                    this.Sprite.Velocity = new Vector2(0.0f, 0.0f);

                    Vector2 lOffset = Engine.Camera.Position - Sprite.Position;
                    float lLength = lOffset.Length();

                    if (lLength <= 0.5f * Engine.Resolution.Length()) //in range
                    {
                        Pattern = Objective.Patterns.Chasing;
                    }

                    break;
                }
                case Objective.Patterns.Chasing:
                {
                    //modify direction
                    Sprite.Velocity = new Vector2(0.0f, -Speed);

                    // Turns toward aTarget at no more than Radius per step and snaps to the exact
                    // heading once the remaining turn is within Radius.
                    Vector2 lDistance = aTarget.Position - Sprite.Position;
                    Vector2 lNormal = Vector2.Normalize(lDistance);
                    // Same up-based angle convention as the arrow in Update, so it can be compared
                    // directly with Sprite.Rotation.
                    float lAngle = (float)Math.Atan2(lNormal.X, -lNormal.Y);
                    float lTurn = lAngle - Sprite.Rotation;

                    // Wraps the difference into -PI..PI so the enemy turns the short way. For
                    // example, a heading of 170 degrees and a target at -170 degrees gives -340,
                    // which wraps to +20.
                    if (lTurn < -Math.PI)
                        lTurn += MathHelper.TwoPi;
                    else if (lTurn > Math.PI)
                        lTurn -= MathHelper.TwoPi;

                    //move it, careful though
                    if (lTurn < -Radius || lTurn > Radius)
                    {
                        if (lTurn < 0.0f)
                            this.Sprite.RotationalVelocity = -Radius; //rotate clockwise
                        else
                            this.Sprite.RotationalVelocity = Radius; //rotate counter-clockwise
                    }
                    else
                    {
                        this.Sprite.Rotation = lAngle; //seek it
                        this.Sprite.RotationalVelocity = 0.0f;
                    }

                    break;
                }
            }
        }

        public virtual void Attack(GameTime aGameTime, Sprite aTarget)
        {
            // Each visible frame spends one tick of fTimer first, then of fCoolDown, and fires
            // only when both are zero; an enemy with no guns never fires.
            if (this.Sprite.Visible)
            {
                if (fTimer > 0)
                {
                    fTimer--;
                }
                else if (fCoolDown > 0)
                {
                    fCoolDown--;
                }
                else
                {
                    if (fGuns != 0)
                    {
                        float lRotation = Sprite.Rotation;
                        float lCosine = (float)Math.Cos(lRotation);
                        float lSine = (float)Math.Sin(lRotation);
                        // Guns are spaced 15 units apart and centred on the sprite along its
                        // rotated X axis. Three guns give offsets -15, 0 and +15.
                        float lOffset = -7.5f * (fGuns - 1);

                        for (int i = 0; i < fGuns; i++)
                        {
                            // AntiAir units fire quarter-scale Flak with a random whole-degree
                            // offset from Engine.Random.Next(-15, 15). All other units fire
                            // full-size EnemyBullet along their own heading.
                            Projectile lBullet = (this is AntiAir) ? (Projectile)(new Flak()) : (Projectile)(new EnemyBullet());
                            lBullet.Sprite.Position = new Vector2(Sprite.Position.X + lCosine * lOffset, Sprite.Position.Y + lSine * lOffset);
                            // Bullet speed follows difficulty: 5.625 at difficulty 0, 7.5 at
                            // difficulty 17.
                            lBullet.Sprite.Velocity = new Vector2(0.0f, -7.5f * Modifier);
                            lBullet.Sprite.Rotation = lRotation + ((this is AntiAir) ? ((float)Engine.Random.Next(-15, 15) * (float)Math.PI/180.0f) : 0.0f);
                            lBullet.Sprite.Scale = (this is AntiAir) ? new Vector2(0.25f, 0.25f) : new Vector2(1.0f, 1.0f);
                            lBullet.Sprite.Shadow = true;
                            lBullet.Damage = Damage;
                            fBullets.Add(lBullet);
                            lOffset += 15.0f;
                        }

                        //sfx
                        if (!sfxPlayed && !(this is AntiAir))
                        {
                            sfxPlayed = true;
                            fGunAudio.Play(0.2f, -0.5f, 0.0f);
                        }

                        // AntiAir never gains heat, so with Rate above zero it keeps firing every
                        // 5 frames without a cool-down.
                        fHeat += (this is AntiAir) ? 0 : 1; //anti-air's active all the time

                        // Example: with Rate 3 and 2 guns, the enemy fires three volleys about 10
                        // frames apart, then rests 60 * 3 * 2 = 360 frames before the next burst.
                        if (fHeat >= Rate)
                        {
                            fTimer = 0;
                            fHeat = 0;
                            fCoolDown = 60 * Rate * Guns;
                        }
                        else
                        {
                            fTimer = (this is AntiAir) ? 5 : 10; //rapid firing
                        }
                    }
                }
            }
        }

        public virtual void Draw(GameTime aGameTime)
        {
            // Smoke and bullets are drawn even after death, so in-flight shots and wreck fire stay
            // on screen.
            fSmokeEmitter.Draw(aGameTime);

            for (int i = 0; i < fBullets.Count; i++)
            {
                fBullets[i].Draw(aGameTime);
            }

            Arrow.Draw(aGameTime);
            fEta.Draw(aGameTime);
            Sprite.Draw(aGameTime);
        }

        /// <summary>
        /// Only a living enemy can be hit, so dead wrecks let bullets pass through. It returns true
        /// on contact, subtracts the projectile's Damage (Health can drop below zero) and spawns a
        /// fire particle at the impact point.
        /// </summary>
        public virtual bool Hit(Projectile aBullet) //enemy
        {
            bool lCollide = false;

            if (Health > 0 && this.Sprite.Intersect(aBullet.Sprite))
            {
                lCollide = true;
                Health -= aBullet.Damage;
                fSmokeEmitter.EmitParticle(Emitter.ParticleType.ENEMY_FIRE, aBullet.Sprite.Position, Vector2.Zero, Sprite.Rotation);
            }

            return lCollide;
        }

        public float Modifier
        {
            get { return this.fModifier; }
            set { this.fModifier = value; }
        }

        public float Inverse
        {
            get { return this.fInverse; }
            set { this.fInverse = value; }
        }

        public int Points
        {
            get { return this.fPoints; }
            set { this.fPoints = value; }
        }

        public TextureSprite Arrow
        {
            get { return this.fArrow; }
            set { this.fArrow = value; }
        }

        public TextureSprite Sprite
        {
            get { return this.fSprite; }
            set { this.fSprite = value; }
        }

        public bool Ground
        {
            get { return this.fGround; }
            set { this.fGround = value; }
        }

        public float Speed
        {
            get { return this.fSpeed; }
            set { this.fSpeed = value; }
        }

        public float Radius
        {
            get { return this.fRadius; }
            set { this.fRadius = value; }
        }

        public int Health
        {
            get { return this.fHealth; }
            set { this.fHealth = value; }
        }

        public int HealthMax
        {
            get { return this.fHealthMax; }
            set { this.fHealthMax = value; }
        }

        public int Guns
        {
            get { return this.fGuns; }
            set { this.fGuns = value; }
        }

        public int Damage
        {
            get { return this.fDamage; }
            set { this.fDamage = value; }
        }

        public int Rate
        {
            get { return this.fRate; }
            set { this.fRate = value; }
        }

        public int Heat
        {
            get { return this.fHeat; }
            set { this.fHeat = value; }
        }

        public int CoolDown
        {
            get { return this.fCoolDown; }
            set { this.fCoolDown = value; }
        }

        public System.Collections.Generic.List<Projectile> Bullets
        {
            get { return this.fBullets; }
            set { this.fBullets = value; }
        }

        public Objective.Patterns Pattern
        {
            get { return this.fPattern; }
            set { this.fPattern = value; }
        }

        public int PatternTimer
        {
            get { return this.fPatternTimer; }
            set { this.fPatternTimer = value; }
        }
    }
}
