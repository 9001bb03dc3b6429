using System;
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
	/// <summary>
	/// The bomber of an Advanced mission, flown anywhere on the map: it flies the way it faces,
	/// steering sideways banks it round, and the camera follows its position and heading. Firing,
	/// bombing, damage and the autopilot stay Player's.
	/// </summary>
	public class AdvancedPlayer : Player
	{
		public override void Update(GameTime aGameTime)
		{
			Vector2 lCamera = Engine.Camera.Position;

			base.Update(aGameTime);

			if (!this.AutoPilot)
			{
				// Player scrolls the bomber, its bullets and its falling bombs one unit up the map
				// each frame; here that unit goes along the bomber's heading instead.
				Vector2 lScroll = new Vector2((float)Math.Sin(Plane.Rotation), 1.0f - (float)Math.Cos(Plane.Rotation));
				// Player places the crosshairs and bomb sights as if the view were not turned, so
				// they are turned with it.
				Matrix lTurn = Matrix.CreateRotationZ(Plane.Rotation);
				Vector2 lCrosshairs = Vector2.Transform(this.Crosshairs.Position - lCamera, lTurn);
				Vector2 lBombSights = Vector2.Transform(this.BombSights.Position - Plane.Position, lTurn);

				this.Plane.Position += lScroll;
				foreach (Projectile lBullet in this.fBullets)
				{
					lBullet.Sprite.Position += lScroll;
				}
				foreach (Bomb lBomb in this.fBombs)
				{
					if (lBomb.Timer == 0)
					{
						lBomb.Sprite.Position += lScroll;
					}
				}

				// Steering sideways banks the bomber round, at most about a degree a frame.
				this.Plane.Rotation += 0.005f * Plane.Velocity.X;

				Engine.Camera.Position = Plane.Position;
				Engine.Camera.Rotation = Plane.Rotation;
				this.Crosshairs.Position = Plane.Position + lCrosshairs;
				this.BombSights.Position = Plane.Position + lBombSights;
			}
		}
	}
}
