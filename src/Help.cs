/*
 * Defines a help screen as a menu whose only choice is Back, positioned from the engine
 * resolution.
 */
namespace Heavy_Payload
{
    public class Help : Menu
    {
        public enum Selections { None = -1, Back  }

        public Help()
            : base(new Microsoft.Xna.Framework.Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y), "Backgrounds/Help", null, null,
            new Microsoft.Xna.Framework.Vector2(0.0f, 0.0f))
        {
            // Back is 0 because None is -1, so accept and back both resolve to the same entry.
            fAccept = (int)Selections.Back;
            fBack = (int)Selections.Back;
        }
    }
}
