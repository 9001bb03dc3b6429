using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Heavy_Payload
{
    /// <summary>
    /// Reads the keyboard, the mouse and the player's pad once a frame and feeds one Input per key,
    /// button, stick axis and trigger.
    /// </summary>
    public class InputManager
    {
        public enum Inputs
        {
            Key_Up, Key_Down, Key_Left, Key_Right, Key_Enter, Key_Esc, Key_W, Key_A, Key_S, Key_D,
            Pad_Start, Pad_A, Pad_B, Pad_Y, Pad_D_Up, Pad_D_Down, Pad_D_Left, Pad_D_Right,
            Pad_LeftThumbstick_X, Pad_LeftThumbstick_Y, Pad_RightThumbstick_X, Pad_RightThumbstick_Y,
            Pad_LeftTrigger, Pad_RightTrigger,
            Mouse_Left, Mouse_Right
        }

        /// <summary>
        /// The keys behind Key_Up to Key_D and the buttons behind Pad_Start to Pad_D_Right, in the
        /// order of Inputs.
        /// </summary>
        protected static Keys[] fKeys = { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Enter, Keys.Escape, Keys.W, Keys.A, Keys.S, Keys.D };
        protected static Buttons[] fButtons = { Buttons.Start, Buttons.A, Buttons.B, Buttons.Y, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        protected Input[] fInputs;
        protected PlayerIndex fPlayerIndex;
        protected bool fGamePadConnected;
        protected bool fUseMouse;
        protected TextureSprite fMouseSprite;
        protected Point fMousePosition;
        protected int fVibrateTimer;

        public InputManager()
        {
            fInputs = new Input[(int)Inputs.Mouse_Right + 1];
            for (int i = 0; i < fInputs.Length; i++)
            {
                fInputs[i] = new Input();
            }

            PlayerIndex = PlayerIndex.One;
            GamePadConnected = false;
            UseMouse = false;

            MouseSprite = new TextureSprite("Sprites/Cursor");
            MouseSprite.Type = Sprite.Types.HUD;
            MouseSprite.Depth = 0.0f;

            fMousePosition = Mouse.GetState().Position;
            fVibrateTimer = 0;
        }

        public void Update(GameTime aGameTime)
        {
            KeyboardState lKeyboard = Keyboard.GetState();
            MouseState lMouse = Mouse.GetState();
            GamePadState lPad = GamePad.GetState(PlayerIndex);
            float[] lValues = new float[fInputs.Length];
            bool lPadUsed = false;
            int i;

            for (i = 0; i < fKeys.Length; i++)
            {
                lValues[(int)Inputs.Key_Up + i] = lKeyboard.IsKeyDown(fKeys[i]) ? 1.0f : 0.0f;
            }
            for (i = 0; i < fButtons.Length; i++)
            {
                lValues[(int)Inputs.Pad_Start + i] = lPad.IsButtonDown(fButtons[i]) ? 1.0f : 0.0f;
            }
            // Up is positive on the sticks' Y axes.
            lValues[(int)Inputs.Pad_LeftThumbstick_X] = lPad.ThumbSticks.Left.X;
            lValues[(int)Inputs.Pad_LeftThumbstick_Y] = lPad.ThumbSticks.Left.Y;
            lValues[(int)Inputs.Pad_RightThumbstick_X] = lPad.ThumbSticks.Right.X;
            lValues[(int)Inputs.Pad_RightThumbstick_Y] = lPad.ThumbSticks.Right.Y;
            lValues[(int)Inputs.Pad_LeftTrigger] = lPad.Triggers.Left;
            lValues[(int)Inputs.Pad_RightTrigger] = lPad.Triggers.Right;
            lValues[(int)Inputs.Mouse_Left] = (lMouse.LeftButton == ButtonState.Pressed) ? 1.0f : 0.0f;
            lValues[(int)Inputs.Mouse_Right] = (lMouse.RightButton == ButtonState.Pressed) ? 1.0f : 0.0f;

            for (i = 0; i < fInputs.Length; i++)
            {
                fInputs[i].Update(aGameTime, lValues[i]);
                lPadUsed |= (i >= (int)Inputs.Pad_Start && i <= (int)Inputs.Pad_RightTrigger && fInputs[i].Down);
            }

            // Losing the player's pad makes Game show the Reconnect screen until START.
            if (!lPad.IsConnected)
            {
                GamePadConnected = false;
            }

            // The mouse takes over the menus and places the cursor once it moves or clicks, and gives
            // the menus back to a key or the pad. Otherwise the right stick moves the cursor, so a
            // position the game sets stands until the mouse or the stick is used.
            if (lMouse.Position != fMousePosition || this[Inputs.Mouse_Left].Down || this[Inputs.Mouse_Right].Down)
            {
                UseMouse = true;
                MouseSprite.Position = new Vector2(lMouse.X / Engine.Scale.X, lMouse.Y / Engine.Scale.Y);
            }
            else
            {
                MouseSprite.Position = Vector2.Clamp(MouseSprite.Position + 10.0f * new Vector2(lPad.ThumbSticks.Right.X, -lPad.ThumbSticks.Right.Y), Vector2.Zero, Engine.Resolution);
                if (lKeyboard.GetPressedKeyCount() > 0 || lPadUsed)
                {
                    UseMouse = false;
                }
            }
            fMousePosition = lMouse.Position;

            if (fVibrateTimer > 0)
            {
                fVibrateTimer--;
                if (fVibrateTimer == 0)
                {
                    GamePad.SetVibration(PlayerIndex, 0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Rumbles the player's pad at aStrength for aFrames updates.
        /// </summary>
        public void Vibrate(int aFrames, float aStrength)
        {
            GamePad.SetVibration(PlayerIndex, aStrength, aStrength);
            fVibrateTimer = aFrames;
        }

        public Input this[Inputs aInput]
        {
            get { return fInputs[(int)aInput]; }
        }

        public PlayerIndex PlayerIndex
        {
            get { return fPlayerIndex; }
            set { fPlayerIndex = value; }
        }

        public bool GamePadConnected
        {
            get { return fGamePadConnected; }
            set { fGamePadConnected = value; }
        }

        public bool UseMouse
        {
            get { return fUseMouse; }
            set { fUseMouse = value; }
        }

        public TextureSprite MouseSprite
        {
            get { return fMouseSprite; }
            set { fMouseSprite = value; }
        }
    }
}
