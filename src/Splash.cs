/*
 * Shows an optional background texture at twice its size, centered on the screen. A null name
 * creates nothing, so Update and Draw then do nothing, which is why both check the field.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Heavy_Payload
{
    public class Splash
    {
        /*This class represents a splash screen showing an optional background,
        scaled up twice and centered on the screen*/
        protected Sprite fBackground;

        public Splash(string aBackgroundTextureName)
        {
            if (aBackgroundTextureName != null)
            {
                fBackground = new TextureSprite(aBackgroundTextureName);
                fBackground.Type = Sprite.Types.HUD;
                fBackground.Scale = new Vector2(2.0f, 2.0f);
                Vector2 size = fBackground.ScaledExtents();
                // With the zero origin set next, this position is the top-left corner. A 640x360
                // texture scales to 1280x720 and lands at (0, 0) on a 1280x720 screen, while a
                // larger image gets negative coordinates.
                fBackground.Position = new Vector2(0.5f*(Engine.Resolution.X-size.X), 0.5f*(Engine.Resolution.Y-size.Y));
                fBackground.Origin = Vector2.Zero;
                fBackground.Depth = 0.25f;
            }
        }

        #region updates

        public virtual void Update(GameTime aGameTime)
        {
            if (fBackground != null) fBackground.Update(aGameTime);
        }

        public virtual void Draw(GameTime aGameTime)
        {
            if (fBackground != null) fBackground.Draw(aGameTime);
        }
        #endregion
    }
}
