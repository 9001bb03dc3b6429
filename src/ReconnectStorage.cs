/*
 * Shows a "Storage Disconnected" screen whose only action is Start on a game pad. Update bypasses
 * the base menu and returns 0 (Skip) while Start is down and -1 otherwise, changing no other
 * state.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class ReconnectStorage : Menu
    {
        // enumerations
        public enum Selections { None = -1, Skip }


        // constructors
        public ReconnectStorage() :
            base(
            new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
            "Backgrounds/Main-2a",
            null,
            "Storage Disconnected",
            new Vector2(0.0f, 150.0f))
        {
            // The label is the screen's only element; no selectable items are added.
            AddLabel("Press START to Select", new Vector2(0.0f, 80.0f));
        }


        // methods
        public override int Update(GameTime aGameTime)
        {
            // local variables
            int aSelection = -1;


            // update input
            if (Engine.InputManager[InputManager.Inputs.Pad_Start].Down)
                aSelection = 0;


            // return selection
            return aSelection;
        }
    }
}
