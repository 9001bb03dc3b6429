/*
 * Builds one background square of the map from its grid key. It loads the texture for that square,
 * doubles its scale and places it at its column and row times its scaled size, so neighbouring
 * tiles meet edge to edge. A hidden coordinate label is made with it, and Update and Draw pass
 * straight to the background, then the label.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace Heavy_Payload
{
    // class definition
    public class Tile
    {
        // fields
        private Sprite fBackground;
        private FontSprite fLabel;

        private int fX;
        private int fY;


        // constructors
        public Tile(int aX, int aY)
        {
            // set key
            fX = aX;
            fY = aY;


            // set fBackground image
            aX = (fX % 9);
            // Keys of 9 and up mirror the grid: fX 10, fY 2 gives column 1 and row 15 - 2 = 13,
            // drawn turned by pi; the texture name still uses fY.
            aY = (fX < 9 ? fY : 15 - fY);

            // start texture path
            Background = new TextureSprite("Tiles/romania-" + aX + "-" + fY + "-new");

            // set scale
            Background.Scale = new Vector2(2.0f, 2.0f);

            // set position
            Vector2 aExtents = Background.ScaledExtents();
            Background.Position = new Vector2(aExtents.X * aX, aExtents.Y * aY);

            // set rotation
            Background.Rotation = fX < 9 ? 0.0f : MathHelper.Pi;

            // set depth and center origin
            Background.Depth = 0.95f;
            Background.Center();


            // create label
            fLabel = new FontSprite14("[" + aX + ", " + aY + "]");
            fLabel.Type = Sprite.Types.GAME;
            fLabel.Position = Background.Position;
            // At depth 0 and hidden, the label only shows if something later sets Visible.
            fLabel.Depth = 0.0f;
            fLabel.Visible = false;
            fLabel.Center();
        }

        // methods
        public void Update(GameTime aGameTime)
        {
            Background.Update(aGameTime);
            fLabel.Update(aGameTime);
        }
        public void Draw(GameTime aGameTime)
        {
            Background.Draw(aGameTime);
            fLabel.Draw(aGameTime);
        }

        // properties
        public Sprite Background
        {
            get { return fBackground; }
            set { fBackground = value; }
        }
    }
}
