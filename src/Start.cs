using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


/*
This class represents the title screen when the game starts.
It shows the prompt "Press START to Play" and waits for the Start button on any controller.
*/


namespace Heavy_Payload
{
    public class Start : Menu
    {
        public enum Selections
        {
            /// <summary>
            /// None means Start was not pressed this frame, so the screen keeps waiting.
            /// </summary>
            None = -1, Start = 0
        }

        public Start()
            : base(
            new Vector2(Heavy_Payload.Engine.Resolution.X * 0.5f, Heavy_Payload.Engine.Resolution.Y * 0.25f), 
            "Backgrounds/Main-2a", null, null, new Vector2(0, 100))
        {
            //adds the start prompt
            AddLabel("Press START to Play", new Vector2(0, 180));
        }

        public override int Update(GameTime aGameTime)
        {
            int selection = (int)Selections.None;

            //Looking for the start button on any of the four controllers; that controller becomes the active player.
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player ++)
            {
                // Pads are checked from One to Four and the loop stops at the first match, so the
                // lowest-numbered pad wins if several press Start in the same frame.
                if (GamePad.GetState(player).Buttons.Start == ButtonState.Pressed)
                {
                    Engine.InputManager.GamePadConnected = true;
                    // MainMenu uses this index to look up the signed-in gamer and to open the
                    // marketplace.
                    Engine.InputManager.PlayerIndex = player;
                    selection = (int)Selections.Start;
                    break;
                }
            }
            return selection;
        }
    }
}
