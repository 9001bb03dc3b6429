/*
 * A FontSprite bound to the Fonts/Font-20 asset, so callers supply only the text.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    public class FontSprite20 : FontSprite
    {
        public FontSprite20(string aText) :
            base("Fonts/Font-20", aText)
        {
        }
    }
}
