/*
 * Holds a 2D camera's offset, position and rotation as plain read/write state, all starting at
 * zero; nothing in this class applies them when drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Heavy_Payload {
	class Camera {
		#region Fields
		private Vector2	fOffset;
		private Vector2	fPosition;
		private float	fRotation;
		#endregion

		public Camera() {
			Offset		= Vector2.Zero;
			Position	= Vector2.Zero;
			Rotation	= 0.0f;
		}

		#region Accessors
		public Vector2	Offset {
			get { return fOffset; }
			set { fOffset = value; }
		}
		public Vector2	Position {
			get { return fPosition; }
			set { fPosition = value; }
		}
		public float	Rotation {
			get { return fRotation; }
			set { fRotation = value; }
		}
		#endregion
	}
}
