using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class FontSprite16 : FontSprite
    {
        // constructors
        public FontSprite16(string aText) : base("Fonts/Font-16", aText) { }
    }
}
