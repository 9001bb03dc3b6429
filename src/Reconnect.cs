/*
 * Shows a "Controller Disconnected" screen and waits for Start on a game pad. Update replaces the
 * base menu handling entirely, so there is nothing to navigate. Pressing Start marks the pad as
 * connected again.
 */
using Microsoft.Xna.Framework;

namespace Heavy_Payload
{
    // class definition
    public class Reconnect : Menu
    {
        // enumerations
        public enum Selections { None = -1, Start }


        // constructors
        public Reconnect() :
            base(
            new Vector2(0.5f * Engine.Resolution.X, 0.25f * Engine.Resolution.Y),
            "Backgrounds/Main-2a",
            null,
            "Controller Disconnected",
            new Vector2(0.0f, 150.0f))
        {
            AddLabel("Press START to Continue", new Vector2(0.0f, 80.0f));
        }


        // methods
        public override int Update(GameTime aGameTime)
        {
            // local variables
            int aSelection = -1;


            // update input
            if (Engine.InputManager[InputManager.Inputs.Pad_Start].Down)
            {
                // player is reconnected
                Engine.InputManager.GamePadConnected = true;
                // 0 is Selections.Start; every other frame returns -1, which is Selections.None.
                aSelection = 0;
            }


            // return selection
            return aSelection;
        }
    }
}
