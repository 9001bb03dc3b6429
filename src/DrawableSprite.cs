/*
 * Defines two Sprite kinds, one drawing a string in a loaded SpriteFont and one drawing a
 * Texture2D, both through the shared Engine.SpriteBatch. Each can add a black drop shadow and
 * reports its size three ways: unscaled, times Scale, and times both Scale and CollisionScale.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Heavy_Payload {
	public class FontSprite : Sprite {
		protected                          SpriteFont     fFont;
		protected                          String         fText;

		/// <summary>
		/// A new text sprite starts with a shadow one pixel right and down, at 1.5 times size, in
		/// white.
		/// </summary>
		public FontSprite(string aName, String aText) {
			Font			= Engine.ContentManager.Load<SpriteFont>(aName);
			Text			= aText;
			Shadow			= true;
			ShadowOffset	= new Vector2(1, 1);
			Scale			= new Vector2(1.5f, 1.5f);
			Color			= Color.White;
		}

		protected override void Draw (Vector2 aPosition, float aRotation, Vector2 aScale) {
			// Color times A/255 scales every channel, alpha included; with A = 128, each channel
			// is multiplied by about 0.5.
			Engine.SpriteBatch.DrawString(Font, Text, aPosition, Color * (Color.A / 255f), aRotation, Origin, aScale, SpriteEffects.None, Depth);

			if (Shadow) {
				// The shadow is black with the sprite's raw alpha, and its layer depth is nudged
				// so it differs from the text's.
				Engine.SpriteBatch.DrawString(Font, Text, new Vector2(aPosition.X + fShadowOffset.X, aPosition.Y + fShadowOffset.Y), new Color(0, 0, 0, (int)Color.A), aRotation, Origin, aScale, SpriteEffects.None, Depth + 0.0001f);
			}
		}

		public override Vector2 Extents() {
			// The measured size of the text, ignoring Scale.
			return Font.MeasureString(Text);
		}

		public override Vector2 ScaledExtents() { 
			Vector2 extents = Font.MeasureString(Text);
			return new Vector2(Scale.X * extents.X, Scale.Y * extents.Y);
		}

		public override Vector2	CollisionExtents() {
			Vector2 extents = Font.MeasureString(Text);
			// For example, text measuring 40×20 with Scale 1.5 and CollisionScale 0.5 gives 30×15.
			return new Vector2(CollisionScale.X * Scale.X * extents.X, CollisionScale.Y * Scale.Y * extents.Y);
		}

		public SpriteFont       Font {
			get { return fFont; }
			set { fFont = value; }
		}
		public String           Text {
			get { return fText; }
			set { fText = value; }
		}
	}

	public class TextureSprite : Sprite {
		protected Texture2D         fTexture;

		public TextureSprite(string aName) {
			Texture = Engine.ContentManager.Load<Texture2D>(aName);
		}

		public TextureSprite(Texture2D aTexture) {
			Texture = aTexture;
		}

		protected override void Draw(Vector2 aPosition, float aRotation, Vector2 aScale) {
			Engine.SpriteBatch.Draw(Texture, aPosition, null, Color * (Color.A / 255f), aRotation, Origin, aScale, SpriteEffects.None, Depth);

			if (Shadow) {
				Engine.SpriteBatch.Draw(Texture, new Vector2(aPosition.X + fShadowOffset.X, aPosition.Y + fShadowOffset.Y), null, new Color(0, 0, 0, (int)Color.A), aRotation, Origin, aScale, SpriteEffects.None, Depth + 0.0001f);
			}
		}

		public override Vector2 Extents() {
			// The texture's size in pixels, ignoring Scale.
			return new Vector2(Texture.Width, Texture.Height);
		}

		public override Vector2 ScaledExtents() {
			return new Vector2(Scale.X * Texture.Width, Scale.Y * Texture.Height);
		}

		public override Vector2	CollisionExtents() {
			return new Vector2(CollisionScale.X * Scale.X * Texture.Width, CollisionScale.Y * Scale.Y * Texture.Height);
		}

		public Texture2D        Texture {
			get { return fTexture; }
			set { fTexture = value; }
		}

		public static void FixSpriteZeroAlphaColors(Texture2D aTexture)
		{
		}
	}
}
