using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class FontSprite14 : FontSprite
    {
        // constructors
        public FontSprite14(string aText) : base("Fonts/Font-14", aText) { }
    }
}
