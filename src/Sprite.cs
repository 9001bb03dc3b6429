/*
 * Holds the shared state and behaviour of every drawable object: motion, drawing and collision.
 * Update moves the sprite by a velocity given in its own rotated axes, and an overload also keeps
 * it inside a rectangle. Draw culls game-space sprites around the camera, maps them to screen
 * space and passes the result to a protected Draw hook that subclasses fill in. Each Intersect
 * overload first works out this sprite's collision centre from Position, Origin, Scale and the
 * extents methods, then runs one of the static box or sphere tests.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Heavy_Payload
{
	public class Sprite
	{
		/// <summary>
		/// HUD sprites are placed in screen space and only scaled; GAME sprites are moved relative
		/// to the camera, rotated with it, and culled.
		/// </summary>
		public enum Types
		{
			HUD,
			GAME
		}

		/// <summary>
		/// A Sphere uses a radius of half the diagonal of CollisionExtents, so a 20 by 20 box
		/// becomes a radius of about 14.1.
		/// </summary>
		public enum Collisions
		{
			Box,
			Sphere
		}

		protected Types fType;
		protected Color fColor;
		protected Vector2 fPosition;
		/// <summary>
		/// Velocity is applied along the sprite's own axes once per Update call, not scaled by
		/// elapsed time.
		/// </summary>
		protected Vector2 fVelocity;
		protected Vector2 fAcceleration;
		/// <summary>
		/// Rotation is in radians and Update keeps it between -π and π.
		/// </summary>
		protected float fRotation;
		protected float fRotationalVelocity;
		protected float fRotationalAcceleration;
		protected Vector2 fOrigin;
		protected Vector2 fScale;
		protected float fDepth;
		protected Collisions fCollision;
		protected Vector2 fCollisionScale;
        protected bool fShadow;
        protected Vector2 fShadowOffset;
		protected bool fVisible;


		public Sprite ()
		{
			Type = Types.GAME;
			Color = Color.White;
			Position = new Vector2(0.0f, 0.0f);
			Velocity = new Vector2(0.0f, 0.0f);
			Acceleration = new Vector2(0.0f, 0.0f);
			Rotation = 0.0f;
			RotationalVelocity = 0.0f;
			RotationalAcceleration = 0.0f;
			Origin = new Vector2(0.0f, 0.0f);
			Scale = new Vector2(1.0f, 1.0f);
			Depth = 0.0f;
			Collision = Collisions.Box;
			CollisionScale = new Vector2(1.0f, 1.0f);
            Shadow = false;
            ShadowOffset = new Vector2(2.0f, 2.0f);
			Visible = true;
		}

		public virtual void Update (GameTime aGameTime)
		{
			Vector2 lPosition = Vector2.Zero;
			float lCos, lSin;

			// One wrap per call keeps Rotation in range only while the change per call stays below
			// 2π; for example, 3.2 becomes 3.2 - 6.283 = -3.083.
			RotationalVelocity += RotationalAcceleration;
			Rotation += RotationalVelocity;
			if (Rotation < -Math.PI)
			{
				Rotation += (2.0f * (float)Math.PI);
			}
			else
			if (Rotation > Math.PI)
			{
				Rotation -= (2.0f * (float)Math.PI);
			}
			lCos = (float)Math.Cos(Rotation);
			lSin = (float)Math.Sin(Rotation);

			// Velocity is turned into world space by Rotation; at Rotation π/2, a Velocity of
			// (1,0) moves the sprite by (0,-1).
			Velocity += Acceleration;
			lPosition.X += Velocity.X * lCos;
			lPosition.X += -Velocity.Y * lSin;
			lPosition.Y += -Velocity.X * lSin;
			lPosition.Y += Velocity.Y * lCos;
			Position += lPosition;
		}

		public virtual void Update (GameTime aGameTime, Rectangle aBounds)
		{
			Vector2 lExtents = ScaledExtents();
			Vector2 lPosition;

			Update(aGameTime);
			lPosition = Position;
			// The clamps treat Position as the sprite's centre; with Left 0 and an extent of 20, X
			// is held at 10 or more. If the sprite is wider than the bounds, the Right clamp runs
			// last and wins.
			if (lPosition.X < aBounds.Left + (lExtents.X / 2.0f))
			{
				lPosition.X = aBounds.Left + (lExtents.X / 2.0f);
			}
			if (lPosition.X > aBounds.Right - (lExtents.X / 2.0f))
			{
				lPosition.X = aBounds.Right - (lExtents.X / 2.0f);
			}
			if (lPosition.Y < aBounds.Top + (lExtents.Y / 2.0f))
			{
				lPosition.Y = aBounds.Top + (lExtents.Y / 2.0f);
			}
			if (lPosition.Y > aBounds.Bottom - (lExtents.Y / 2.0f))
			{
				lPosition.Y = aBounds.Bottom - (lExtents.Y / 2.0f);
			}
			Position = lPosition;
		}

		public virtual void Draw (GameTime aGameTime)
		{
			// Nothing is drawn when the sprite is hidden or either scale is zero or less; a GAME
			// sprite must also touch a circle round the camera whose radius is half the
			// resolution's diagonal.
			Vector2 lPosition, lScale;
			float lRotation = 0.0f;
			float lRotationCos, lRotationSin;

			// if visible
			if (Visible && (Scale.X > 0.0f) && (Scale.Y > 0.0f))
			{
				// if hud or culled
				if ((Type == Types.HUD) || (Intersect(Engine.Camera.Position, 0.5f * Engine.Resolution.Length())))
				{
					// compute scale
					lScale.X = Scale.X * Engine.Scale.X;
					// Sprite scale is multiplied by the engine's resolution scale so size follows
					// the output resolution.
					lScale.Y = Scale.Y * Engine.Scale.Y;

					// compute rotation
					lRotation = Rotation;

					// compute position
					if (Type == Types.HUD)
					{
						// in hud space
						lPosition = new Vector2(Position.X * Engine.Scale.X, Position.Y * Engine.Scale.Y);
					}
					else
					{
						// compute rotation transform
						lRotationCos = (float) Math.Cos(Engine.Camera.Rotation);
						// The camera's angle is undone so that the world turns against the
						// camera's rotation.
						lRotationSin = (float) Math.Sin(Engine.Camera.Rotation);

						// in game space, account for camera and apply rotation transform
						lPosition = Position - Engine.Camera.Position;
						// This is the inverse rotation of the camera-relative offset, and the
						// sprite's own rotation is reduced by the same angle below so it stays
						// aligned with the turned world.
						lPosition = new Vector2(lRotationCos * lPosition.X + lRotationSin * lPosition.Y, -lRotationSin * lPosition.X + lRotationCos * lPosition.Y);

						// account for resolution scaling
						lPosition = new Vector2(lPosition.X * Engine.Scale.X, lPosition.Y * Engine.Scale.Y);
						// Offset is added after scaling, so it is measured in screen pixels.
						lPosition = lPosition + Engine.Camera.Offset;

						// account for rotation
						lRotation -= Engine.Camera.Rotation;
					}

					// draw
					Draw (lPosition, lRotation, lScale);
				}
			}
		}

		/// <summary>
		/// Receives final screen position, rotation and scale; the base draws nothing.
		/// </summary>
		protected virtual void Draw (Vector2 aPosition, float aRotation, Vector2 aScale)
		{
		}

		/// <summary>
		/// The other sprite chooses the test from its own shape, given this sprite's centre and its
		/// box or radius. The centre is Position - Scale*Origin + half the scaled extents; Position
		/// (100,100), Origin (8,8), Scale (2,2) and extents (32,32) give (100,100).
		/// </summary>
		public virtual bool Intersect (Sprite aSprite)
		{
			Vector2 lScaledExtents = ScaledExtents();
			Vector2 lPosition = new Vector2(Position.X - (Scale.X * Origin.X) + (0.5f * lScaledExtents.X), Position.Y - (Scale.Y * Origin.Y) + (0.5f * lScaledExtents.Y));
			Vector2 lCollisionExtents = CollisionExtents();
			bool lIntersect = false;

			if (Collision == Collisions.Box)
			{
				lIntersect = aSprite.Intersect(lPosition, lCollisionExtents);
			}
			else
			if (Collision == Collisions.Sphere)
			{
				lIntersect = aSprite.Intersect(lPosition, (0.5f * lCollisionExtents).Length());
			}

			return (lIntersect);
		}

		public virtual bool Intersect (Rectangle aRectangle)
		{
			// Rectangle.Center is an integer point, so an odd width puts the centre half a pixel
			// off.
			Point lCenter = aRectangle.Center;
			Vector2 lPosition = new Vector2(lCenter.X, lCenter.Y);
			Vector2 lExtents = new Vector2(aRectangle.Width, aRectangle.Height);

			return (Intersect(lPosition, lExtents));
		}

		/// <summary>
		/// A point is treated as a sphere of radius zero.
		/// </summary>
		public virtual bool Intersect (Vector2 aPointB)
		{
			Vector2 lScaledExtents = ScaledExtents();
			Vector2 lPosition = new Vector2(Position.X - (Scale.X * Origin.X) + (0.5f * lScaledExtents.X), Position.Y - (Scale.Y * Origin.Y) + (0.5f * lScaledExtents.Y));
			Vector2 lCollisionExtents = CollisionExtents();
			bool lIntersect = false;

			// if box
			if (Collision == Collisions.Box)
			{
				// box to point
				lIntersect = BoxToSphereIntersect(lPosition, lCollisionExtents, aPointB, 0.0f);
			}
			else
			if (Collision == Collisions.Sphere)
			{
				// sphere (point) to point
				lIntersect = SphereToSphereIntersect(lPosition, (0.5f * lCollisionExtents).Length(), aPointB, 0.0f);
			}

			return (lIntersect);
		}

		public virtual bool Intersect (Vector2 aPointB, float aRadiusB)
		{
			Vector2 lScaledExtents = ScaledExtents();
			Vector2 lPosition = new Vector2(Position.X - (Scale.X * Origin.X) + (0.5f * lScaledExtents.X), Position.Y - (Scale.Y * Origin.Y) + (0.5f * lScaledExtents.Y));
			Vector2 lCollisionExtents = CollisionExtents();
			bool lIntersect = false;

			// if box
			if (Collision == Collisions.Box)
			{
				// box to sphere
				lIntersect = BoxToSphereIntersect(lPosition, lCollisionExtents, aPointB, aRadiusB);
			}
			else
			if (Collision == Collisions.Sphere)
			{
				// sphere to sphere
				lIntersect = SphereToSphereIntersect(lPosition, (0.5f * lCollisionExtents).Length(), aPointB, aRadiusB);
			}

			return (lIntersect);
		}

		/// <summary>
		/// For a sphere sprite the arguments are swapped so the given box is side A.
		/// </summary>
		public virtual bool Intersect (Vector2 aPointB, Vector2 aSizeB)
		{
			Vector2 lScaledExtents = ScaledExtents();
			Vector2 lPosition = new Vector2(Position.X - (Scale.X * Origin.X) + (0.5f * lScaledExtents.X), Position.Y - (Scale.Y * Origin.Y) + (0.5f * lScaledExtents.Y));
			Vector2 lCollisionExtents = CollisionExtents();
			bool lIntersect = false;

			// if box
			if (Collision == Collisions.Box)
			{
				// box to box
				lIntersect = BoxToBoxIntersect(lPosition, lCollisionExtents, aPointB, aSizeB);
			}
			else
			if (Collision == Collisions.Sphere)
			{
				// box (sphere) to box
				lIntersect = BoxToSphereIntersect(aPointB, aSizeB, lPosition, (0.5f * lCollisionExtents).Length());
			}

			return (lIntersect);
		}

		/// <summary>
		/// Edges are inclusive, so boxes that only touch still intersect.
		/// </summary>
		public static bool BoxToBoxIntersect (Vector2 aPointA, Vector2 aSizeA, Vector2 aPointB, Vector2 aSizeB)
		{
			bool lIntersect = false;

			// compute intersection
			if (((aPointA.X - (0.5f * aSizeA.X)) <= (aPointB.X + (0.5f * aSizeB.X))) &&
				((aPointA.X + (0.5f * aSizeA.X)) >= (aPointB.X - (0.5f * aSizeB.X))) &&
				((aPointA.Y - (0.5f * aSizeA.Y)) <= (aPointB.Y + (0.5f * aSizeB.Y))) &&
				((aPointA.Y + (0.5f * aSizeA.Y)) >= (aPointB.Y - (0.5f * aSizeB.Y))))
			{
				lIntersect = true;
			}

			return (lIntersect);
		}

		/// <summary>
		/// The sphere is tested as the square that bounds it, so a sphere near a box corner but
		/// clear of it still returns true.
		/// </summary>
		public static bool BoxToSphereIntersect (Vector2 aPointA, Vector2 aSizeA, Vector2 aPointB, float aRadiusB)
		{
			bool lIntersect = false;

			// compute intersection
			if (((aPointA.X - (0.5f * aSizeA.X)) <= (aPointB.X + aRadiusB)) &&
				((aPointA.X + (0.5f * aSizeA.X)) >= (aPointB.X - aRadiusB)) &&
				((aPointA.Y - (0.5f * aSizeA.Y)) <= (aPointB.Y + aRadiusB)) &&
				((aPointA.Y + (0.5f * aSizeA.Y)) >= (aPointB.Y - aRadiusB)))
			{
				lIntersect = true;
			}

			return (lIntersect);
		}

		/// <summary>
		/// The distance between centres is compared with the sum of the radii, and touching counts.
		/// </summary>
		public static bool SphereToSphereIntersect (Vector2 aPointA, float aRadiusA, Vector2 aPointB, float aRadiusB)
		{
			Vector2 lDelta;
			bool lIntersect = false;

			// compute intersection
			lDelta = aPointA - aPointB;
			if (lDelta.Length() <= (aRadiusA + aRadiusB))
			{
				lIntersect = true;
			}

			return (lIntersect);
		}

		/// <summary>
		/// Origin becomes half the unscaled extents, which makes the collision centre in Intersect
		/// equal Position.
		/// </summary>
		public virtual void Center ()
		{
			Vector2 lExtents = Extents();
			Origin = new Vector2((0.5f * lExtents.X), (0.5f * lExtents.Y));
		}

		/// <summary>
		/// Returns zero here, so a plain Sprite gives Center an origin of zero; subclasses supply
		/// real sizes by overriding.
		/// </summary>
		public virtual Vector2 Extents ()
		{
			return (new Vector2(0.0f, 0.0f));
		}

		/// <summary>
		/// A zero size here would make the bounded Update clamp the centre right to the bounds'
		/// edges.
		/// </summary>
		public virtual Vector2 ScaledExtents ()
		{
			return (new Vector2(0.0f, 0.0f));
		}

		public virtual Vector2 CollisionExtents ()
		{
			// With a zero size a Box sprite collides only along its edge lines, and a Sphere
			// sprite has a radius of zero.
			return (new Vector2(0.0f, 0.0f));
		}

		public Types Type
		{
			get { return (fType); }
			set { fType = value; }
		}

		public Color Color
		{
			get { return (fColor); }
			set { fColor = value; }
		}

		public Vector2 Position
		{
			get { return (fPosition); }
			set { fPosition = value; }
		}

		public Vector2 Velocity
		{
			get { return (fVelocity); }
			set { fVelocity = value; }
		}

		public Vector2 Acceleration
		{
			get { return (fAcceleration); }
			set { fAcceleration = value; }
		}

		public float Rotation
		{
			get { return (fRotation); }
			set { fRotation = value; }
		}

		public float RotationalVelocity
		{
			get { return (fRotationalVelocity); }
			set { fRotationalVelocity = value; }
		}

		public float RotationalAcceleration
		{
			get { return (fRotationalAcceleration); }
			set { fRotationalAcceleration = value; }
		}

		public Vector2 Origin
		{
			get { return (fOrigin); }
			set { fOrigin = value; }
		}

		public Vector2 Scale
		{
			get { return (fScale); }
			set { fScale = value; }
		}

		public float Depth
		{
			get { return (fDepth); }
			set { fDepth = value; }
		}

		public Collisions Collision
		{
			get { return (fCollision); }
			set { fCollision = value; }
		}

		public Vector2 CollisionScale
		{
			get { return (fCollisionScale); }
			set { fCollisionScale = value; }
		}

		public bool Shadow
		{
			get { return (fShadow); }
			set { fShadow = value; }
		}

		public Vector2 ShadowOffset
		{
			get { return (fShadowOffset); }
			set { fShadowOffset = value; }
		}

		public bool Visible
		{
			get { return (fVisible); }
			set { fVisible = value; }
		}
	}
}
