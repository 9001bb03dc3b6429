/*
 * Projectile that turns into a stationary explosion when it hits. Hit records the impact point,
 * shrinks and hides the sprite, stops it, emits a fire particle, and starts Timer, which Update
 * then advances every frame while also driving the explosion emitter. The explosion sound and
 * controller rumble are gated by a static flag shared by all instances, so at most one impact
 * triggers them while the flag stays set.
 */
using System;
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
	public class ExplodingProjectile : Projectile
	{
		/// <summary>
		/// Shared by every instance; once set, later hits skip sound and vibration until other code
		/// clears it.
		/// </summary>
		public static bool sfxPlayed = false;

		protected Vector2		fExplosionPosition;
		/// <summary>
		/// Static, so every new instance replaces the shared array with four freshly loaded clips.
		/// </summary>
		protected static Audio[]		fExplosionAudio;
		protected Emitter		fExplosionEmitter;

		protected float			fSize;

		
										 
		
		public	ExplodingProjectile(string aName) : base(aName)
		{
			this.fExplosionPosition = Vector2.Zero;

			ExplodingProjectile.fExplosionAudio = new Audio[4];
			ExplodingProjectile.fExplosionAudio[0] = new Audio("Explo1");
			ExplodingProjectile.fExplosionAudio[1] = new Audio("Explo2");
			ExplodingProjectile.fExplosionAudio[2] = new Audio("Explo3");
			ExplodingProjectile.fExplosionAudio[3] = new Audio("Explo4");
			fExplosionEmitter = new Emitter();

			this.Size = 1.0f;
			// Zero means no hit yet; Hit sets 1 and Update then counts up each frame.
			this.Timer = 0;
		}

		public	override	void	Update(GameTime aGameTime)
		{
			if (Timer != 0)
			{
				Timer++;
			}
			fExplosionEmitter.Update(aGameTime);	
			base.Update(aGameTime);
		}

		public	override	void	Draw(GameTime aGameTime)
		{
			fExplosionEmitter.Draw(aGameTime);
			base.Draw(aGameTime);
		}

		public	override	void	Hit()
		{
			fExplosionPosition = this.Sprite.Position;
			// Size scales the exploded sprite: the default 1.0 gives a scale of 0.1.
			this.Sprite.Scale = new Vector2(0.1f * Size, 0.1f * Size);
			this.Sprite.Velocity = new Vector2(0.0f, 0.0f);
			this.Sprite.Center();
			this.Timer = 1;
			this.Sprite.Visible = false;
			this.fExplosionEmitter.EmitParticle(Emitter.ParticleType.B17_FIRE, this.Sprite.Position, Vector2.Zero, 0.0f);
			if (!ExplodingProjectile.sfxPlayed)
			{
				ExplodingProjectile.sfxPlayed = true;
				// Picks one of the four clips by random index.
				ExplodingProjectile.fExplosionAudio[Engine.Random.Next(4)].Play(0.25f, -1.0f, 0.0f);
				Engine.InputManager.Vibrate(15, 0.25f);
			}
			base.Hit();
		}

		public float Size
		{
			get { return (this.fSize); }
			set { this.fSize = value; }
		}
	}
}
