/*
 * Drives the player's bomber each frame: reads movement, firing and bombing input, keeps the
 * crosshairs and bomb sights in step with camera and plane, and updates and culls the bullets and
 * bombs the plane has launched. Machine guns and bombs each run a timer, heat and cool-down chain,
 * so holding fire gives bursts that overheat and lock out. When AutoPilot is set, input is ignored
 * and the plane just climbs, and once health is gone it shrinks and fades. Health below fixed
 * fractions adds smoke, then fire, at up to four engine positions. Hit applies damage only while
 * alive and under player control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
	public class Player
	{
		/// <summary>
		/// Static and shared by all players: it gates the machine-gun sound to the first volley
		/// until other code clears it.
		/// </summary>
		public static bool sfxPlayed = false;

		protected TextureSprite fPlane;
		protected TextureSprite fCrosshairs;
		protected TextureSprite fBombSights;

		protected int			fHealth;
		protected int			fHealthMax;

		protected int			fGuns;
		protected int			fTimer;
		/// <summary>
		/// Gun heat: +15 per volley, capped at 360, when a 60-frame cool-down begins; it decays by
		/// 1 on frames with no timer or cool-down pending and no fire input.
		/// </summary>
		protected int			fHeat;
		protected int			fCoolDown;
		protected List<Projectile> fBullets;

		protected int			fBombTimer;
		/// <summary>
		/// Grows 5 per bomb; any nonzero value keeps bombs dropping without input, so one press
		/// releases a full stick.
		/// </summary>
		protected int			fBombHeat;
		protected int			fBombCoolDown;
		protected List<Bomb>		fBombs;
		/// <summary>
		/// Alternates between 0 and 1 to choose the left or right bomb rack.
		/// </summary>
		protected int			fBombRack;

		protected int			fEmitterTimer;
		protected Emitter		fEmitter;

		protected Audio			fMachineGunAudio;

		protected bool			fAutoPilot;

										 
	
		
		public Player()
		{
			this.Plane = new TextureSprite("Sprites/B24");
			this.Plane.Scale = new Vector2(0.75f, 0.75f);
			this.Plane.Depth = 0.4f;
			this.Plane.Shadow = true;
			this.Plane.Collision = Sprite.Collisions.Sphere;
			this.Plane.CollisionScale = new Vector2(0.7f, 0.7f);
			this.Plane.Center();

			this.Crosshairs = new TextureSprite("Sprites/Crosshairs");
			this.Crosshairs.Depth = 0.3f;
			this.Crosshairs.ShadowOffset = new Vector2(1f, 1f);
			this.Crosshairs.Shadow = true;
			this.Crosshairs.Scale = new Vector2(1.5f, 1.5f);
			this.Crosshairs.Center();
			this.Crosshairs.Visible = (Engine.Settings.TargetMode == Settings.TargetModes.Advanced);

			this.BombSights = new TextureSprite("Sprites/BombSights");
			this.BombSights.Depth = 0.31f;
			this.BombSights.ShadowOffset = new Vector2(1f, 1f);
			this.BombSights.Shadow = true;
			this.BombSights.Scale = new Vector2(1.25f, 1.25f);
			this.BombSights.Center();

			this.fHealth = 48;
			this.fHealthMax = 48;

			this.fGuns = 1;
			this.fTimer = 0;
			this.fHeat = 0;
			this.fCoolDown = 0;
			this.fBullets = new List<Projectile>();

			this.fBombTimer = 0;
			this.fBombHeat = 0;
			this.fBombCoolDown = 0;
			this.fBombs = new List<Bomb>();
			this.fBombRack = 0;

			this.fEmitterTimer = 0;
			this.fEmitter = new Emitter();

			this.fMachineGunAudio = new Audio("Fire");

			this.AutoPilot = false;
		}

		public	virtual	void	
			Update(GameTime aGameTime)
		{
			// Rectangle around the camera, 90% of screen width and 85% of height; at 1280x720 it
			// spans X from camera-576 (width 1152) and Y from camera-288 (height 612), so it
			// reaches 0.45 of the height below centre but 0.4 above.
			Rectangle workingArea = new Rectangle((int)Engine.Camera.Position.X - (int)(0.45f * Engine.Resolution.X), 
												  (int)Engine.Camera.Position.Y - (int)(0.4f * Engine.Resolution.Y),
												  (int)(0.9f * Engine.Resolution.X),
												  (int)(0.85f * Engine.Resolution.Y));
			Vector2		 aim = Vector2.Zero, crosshairsOffset = Vector2.Zero, velocity = Vector2.Zero;
			Vector2		 bombSightsOffset = new Vector2(0, -100f);
			// scale is 1 at the plane's normal 0.75 and shrinks as the autopilot shrinks the plane,
			// so the engine and bomb offsets follow the sprite.
			float		scale = (this.Plane.Scale.X / 0.75f);
			Vector2		leftOuterEngine = new Vector2(-35 * scale, -10 * scale);
			Vector2		leftInnerEngine = new Vector2(-15 * scale, -10 * scale);
			Vector2		rightInnerEngine = new Vector2(15 * scale, -10 * scale);
			Vector2		rightOuterEngine = new Vector2(35 * scale, -10 * scale);
			Vector2		leftRack = new Vector2(-5 * scale, 0);
			Vector2		rightRack = new Vector2(5 * scale, 0);
			Projectile  bullet;
			Bomb		bomb;
			// Half the screen diagonal: at 1280x720 about 734, the distance beyond which bullets
			// are dropped.
			float		cullRadius = 0.5f * Engine.Resolution.Length();

			float angle, rotation;
			int ix;
	
			if (this.AutoPilot)
			{
				Plane.Velocity = new Vector2(0.0f, (Health <= 0) ? -4f : -4.0f);
				Plane.RotationalVelocity = 0.0f;
				if (Health <= 0)
				{
					// When dead, the plane shrinks 0.005 per frame, and depth and colour are
					// blended from scale so it fades and sinks as it falls.
					Plane.Scale = new Vector2(Plane.Scale.X - 0.005f, Plane.Scale.Y - 0.005f);
					// Uses scale from before this frame's shrink: at scale 1 depth is 0.45 and
					// colour 1.0; at scale 0.5 depth is 0.475 and colour 0.75.
					Plane.Depth = (0.45f * scale) + (0.5f * (1.0f - scale));
					Plane.Color = new Color((0.5f * scale) + 0.5f, (0.5f * scale) + 0.5f, (0.5f * scale) + 0.5f);
				}
				Plane.Update(aGameTime);
			}
			else
			{
				velocity.X += Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_X].Value;
				velocity.Y -= Engine.InputManager[InputManager.Inputs.Pad_LeftThumbstick_Y].Value;
				if (Engine.InputManager[InputManager.Inputs.Key_Left].Down || Engine.InputManager[InputManager.Inputs.Key_A].Down) velocity.X -= 1.0f;
				if (Engine.InputManager[InputManager.Inputs.Key_Right].Down || Engine.InputManager[InputManager.Inputs.Key_D].Down) velocity.X += 1.0f;
				if (Engine.InputManager[InputManager.Inputs.Key_Up].Down || Engine.InputManager[InputManager.Inputs.Key_W].Down) velocity.Y -= 1.0f;
				if (Engine.InputManager[InputManager.Inputs.Key_Down].Down || Engine.InputManager[InputManager.Inputs.Key_S].Down) velocity.Y += 1.0f;
				// Stick and key input are combined, then normalized to length 4, so diagonals and
				// stick-plus-key are no faster than one direction.
				if (velocity.Length() != 0)
				{
					velocity.Normalize();
					velocity *= 4.0f;
				}
				// Moves 5% toward the target each frame: starting still and holding right gives X
				// of 0.2 on the first frame.
				velocity = (Plane.Velocity * 0.95f) + (velocity * 0.05f);
	
				// Chain order matters: the shot delay runs out first, then the cool-down, and only
				// with both at zero can the guns fire; heat decays only when none of these
				// applies.
				if (this.fTimer > 0)
				{
					this.fTimer--;
				}
				else if (this.fCoolDown > 0)
				{
					this.fCoolDown--;
				}
				else if ((Engine.Settings.TargetMode == Settings.TargetModes.Advanced && (Engine.InputManager[InputManager.Inputs.Mouse_Left].Down || Engine.InputManager[InputManager.Inputs.Pad_RightTrigger].Down)) || ((Engine.Settings.TargetMode == Settings.TargetModes.Simple) && (Engine.InputManager[InputManager.Inputs.Pad_RightThumbstick_X].Down || Engine.InputManager[InputManager.Inputs.Pad_RightThumbstick_Y].Down)))
				{
					aim = this.Crosshairs.Position - this.Plane.Position;
					aim.Normalize();
					// Angle measured from straight up, turning clockwise, matching the sprite
					// rotation convention used below.
					angle = (float)Math.Atan2(aim.X, -aim.Y);
					// Centres the spread: guns are 15 degrees apart, so with 3 guns the offsets
					// are -15, 0 and +15 degrees; 0.017453292 converts degrees to radians.
					rotation = -7.5f * 0.017453292f * (this.fGuns - 1);
					for (ix = 0; ix < this.fGuns; ix++)
					{
						bullet = new PlayerBullet();
						bullet.Sprite.Position = this.Plane.Position;
						bullet.Sprite.Velocity = new Vector2(0.0f, -7.5f);
						// Adds random jitter of roughly plus or minus 4.5 degrees per bullet.
						bullet.Sprite.Rotation = ((angle + rotation) + (15.0f * ix * 0.017453292f)) + ((0.1f * Engine.Random.Next(-45, 45)) * 0.017453292f);
						this.fBullets.Add(bullet);
					}
					if (!Player.sfxPlayed)
					{
						Player.sfxPlayed = true;
						this.fMachineGunAudio.Play(0.5f, -0.5f, 0.0f);
					}
					// With a 5-frame delay a volley fires every 6 frames, and the 24th volley
					// reaches 360 and triggers the 60-frame lock-out.
					this.fHeat += 15;
					if (this.fHeat >= 360)
					{
						this.fTimer = 0;
						this.fHeat = 360;
						this.fCoolDown = 60;
					}
					else
					{
						this.fTimer = 5;
					}
				}
				else if (this.fHeat > 0)
				{
					this.fHeat--;
				}
	
				if (this.fBombTimer > 0)
				{
					this.fBombTimer--;
				}
				else if (this.fBombCoolDown > 0)
				{
					this.fBombCoolDown--;
				}
				else if (Engine.InputManager[InputManager.Inputs.Mouse_Right].Down || Engine.InputManager[InputManager.Inputs.Pad_LeftTrigger].Down || BombHeat != 0)
				{
					if (this.fBombTimer == 0)
					{
						bomb = new Bomb();
						bomb.Sprite.Position = Plane.Position + ((this.fBombRack == 0) ? leftRack : rightRack);
						bomb.Sprite.Velocity = new Vector2(0.0f, 0.0f);
						bomb.Sprite.Rotation = (0.1f * Engine.Random.Next(-45, 45)) * 0.017453292f;
						this.fBombs.Add(bomb);
						this.fBombRack = 1 - this.fBombRack;
						this.fBombHeat += 5;
						if (this.fBombHeat >= 120)
						{
							this.fBombTimer = 0;
							this.fBombHeat = 0;
							this.fBombCoolDown = 300;
						}
						else
						{
							this.fBombTimer = 5;
						}
					}
				}
				// The one-unit upward shift is also applied to bullets and to bombs whose Timer is
				// still 0, keeping them in step with the plane.
				this.Plane.Position = new Vector2(Plane.Position.X, Plane.Position.Y - 1);
				this.Plane.Velocity = velocity;
				// The plane's update receives workingArea.
				this.Plane.Update(aGameTime, workingArea);
				if (Engine.Settings.TargetMode == Settings.TargetModes.Simple)
				{
					angle = (float)Math.Atan2(Engine.InputManager[InputManager.Inputs.Pad_RightThumbstick_X].Value, -Engine.InputManager[InputManager.Inputs.Pad_RightThumbstick_Y].Value);
					// Sin and cos of this angle are x/r and -y/r of the right stick, so the
					// crosshairs sit 1080 units away in the stick's direction, with pad Y flipped
					// to screen Y.
					crosshairsOffset = new Vector2(1080f * (float)Math.Sin(angle), 1080f * (float)Math.Cos(angle));
				}
				else
				{
					// Scales the mouse position to screen space, removes the camera offset, then
					// scales back, giving an offset relative to the camera.
					crosshairsOffset = new Vector2(Engine.InputManager.MouseSprite.Position.X * Engine.Scale.X, Engine.InputManager.MouseSprite.Position.Y * Engine.Scale.Y);
					crosshairsOffset -= Engine.Camera.Offset;
					crosshairsOffset.X /= Engine.Scale.X;
					crosshairsOffset.Y /= Engine.Scale.Y;
				}
				this.Crosshairs.Position = crosshairsOffset + Engine.Camera.Position;
				this.Crosshairs.Rotation = Engine.Camera.Rotation;
				this.Crosshairs.Update(aGameTime);
				this.BombSights.Position = Plane.Position + bombSightsOffset;
				this.BombSights.Rotation = Plane.Rotation;
				this.BombSights.Update(aGameTime);
			}
	
			// With the default 48 health, smoke appears at 38 or less on one engine, then 28, 19
			// and 9 on each further engine; at 0 or below every active engine shows fire instead.
			if (this.fHealth <= 0.8f * this.fHealthMax)
			{
				this.fEmitter.EmitParticle((this.fHealth <= 0) ? Emitter.ParticleType.B17_FIRE : Emitter.ParticleType.B17_SMOKE, this.Plane.Position + leftInnerEngine, new Vector2(0.0f, 6.0f), this.Plane.Rotation);
			}
			if (this.fHealth <= 0.6f * this.fHealthMax)
			{
				this.fEmitter.EmitParticle((this.fHealth <= 0) ? Emitter.ParticleType.B17_FIRE : Emitter.ParticleType.B17_SMOKE, this.Plane.Position + rightInnerEngine, new Vector2(0.0f, 6.0f), this.Plane.Rotation);
			}
			if (this.fHealth <= 0.4f * this.fHealthMax)
			{
				this.fEmitter.EmitParticle((this.fHealth <= 0) ? Emitter.ParticleType.B17_FIRE : Emitter.ParticleType.B17_SMOKE, this.Plane.Position + leftOuterEngine, new Vector2(0.0f, 6.0f), this.Plane.Rotation);
			}
			if (this.fHealth <= 0.2f * this.fHealthMax)
			{
				this.fEmitter.EmitParticle((this.fHealth <= 0) ? Emitter.ParticleType.B17_FIRE : Emitter.ParticleType.B17_SMOKE, this.Plane.Position + rightOuterEngine, new Vector2(0.0f, 6.0f), this.Plane.Rotation);
			}
			// Iterates backward so RemoveAt does not shift entries still to be visited.
			for (ix = this.fBullets.Count - 1; ix >= 0; ix--)
			{
				this.fBullets[ix].Sprite.Position = new Vector2(fBullets[ix].Sprite.Position.X, fBullets[ix].Sprite.Position.Y - 1);
				this.fBullets[ix].Update(aGameTime);
				if (!this.fBullets[ix].Sprite.Intersect(Engine.Camera.Position, cullRadius))
				{
					this.fBullets.RemoveAt(ix);
				}
			}
			for (ix = this.fBombs.Count - 1; ix >= 0; ix--)
			{
				if (this.fBombs[ix].Timer == 0)
				{
					fBombs[ix].Sprite.Position = new Vector2(fBombs[ix].Sprite.Position.X, fBombs[ix].Sprite.Position.Y - 1);
				}
				this.fBombs[ix].Update(aGameTime);
				// Bombs are dropped from the list once their Timer reaches 60.
				if (this.fBombs[ix].Timer == 60)
				{
					this.fBombs.RemoveAt(ix);
				}
			}
			this.fEmitter.Update(aGameTime);	
		}	
		
		public	virtual	void	
			Draw(GameTime aGameTime)
		{
			this.Plane.Draw(aGameTime);
			// Aiming markers are hidden while the autopilot flies.
			if (!this.AutoPilot)
			{
				this.Crosshairs.Draw(aGameTime);
				this.BombSights.Draw(aGameTime);
			}
			int ix;
			for (ix = 0; ix < this.fBombs.Count; ix++)
			{
				this.fBombs[ix].Draw(aGameTime);
			}
			for (ix = 0; ix < this.fBullets.Count; ix++)
			{
				this.fBullets[ix].Draw(aGameTime);
			}
			this.fEmitter.Draw(aGameTime);
		}
		
		public		virtual	bool
			Hit(Projectile aBullet)
		{
			bool hit = false;
			// Returns true only when damage was applied, never for a dead or autopiloted plane.
			if (this.Health > 0 && !this.AutoPilot && Plane.Intersect(aBullet.Sprite))
			{
				hit = true;
				this.Health -= aBullet.Damage;
				fEmitter.EmitParticle(Emitter.ParticleType.B17_FIRE, Plane.Position, new Vector2(0, 0), Plane.Rotation);
				// Rumble strength grows with damage: a damage of 4 gives 0.5.
				Engine.InputManager.Vibrate(30, 0.125f * aBullet.Damage);
			}
			return (hit);
		}
		
		
		public TextureSprite Plane
		{
			get { return (this.fPlane); }
			set { this.fPlane = value; }
		}
		
		public TextureSprite Crosshairs
		{
			get { return (this.fCrosshairs); }
			set { this.fCrosshairs = value; }
		}
		
		public TextureSprite BombSights
		{
			get { return (this.fBombSights); }
			set { this.fBombSights = value; }
		}
		
		public int Health
		{
			get { return (this.fHealth); }
			set { this.fHealth = value; }
		}
		
		public int HealthMax
		{
			get { return (this.fHealthMax); }
			set { this.fHealthMax = value; }
		}
		
		public int Heat
		{
			get { return (this.fHeat); }
			set { this.fHeat = value; }
		}
		
		public int BombHeat
		{
			get { return (this.fBombHeat); }
			set { this.fBombHeat = value; }
		}
		
		public int BombCoolDown
		{
			get { return (this.fBombCoolDown); }
			set { this.fBombCoolDown = value; }
		}
		
		/// <summary>
		/// Returns the live list itself, so callers that change it change the player's bullets.
		/// </summary>
		public List<Projectile> Bullets
		{
			get { return (this.fBullets); }
			set { this.fBullets = value; }
		}
		
		public List<Bomb> Bombs
		{
			get { return (this.fBombs); }
			set { this.fBombs = value; }
		}
		
		public bool AutoPilot
		{
			get { return (this.fAutoPilot); }
			set { this.fAutoPilot = value; }
		}
		
	}
}
