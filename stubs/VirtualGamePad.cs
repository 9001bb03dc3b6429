// Stand-in for a gamepad on a machine that has none: an SDL virtual game controller, which
// MonoGame's GamePad reads like a real pad. It is plugged in at start when SDL sees no pad. Every
// frame its buttons, sticks and triggers are set from keys the game does not read itself, or from
// a test's own calls; F12 unplugs it and plugs it back.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    public static class VirtualGamePad
    {
        /// <summary>
        /// SDL's game controller buttons with the pad buttons and the keys behind them; the game
        /// reads the arrows itself, so the d-pad has none.
        /// </summary>
        private static readonly (int Button, Buttons Pad, Keys Key)[] fButtons =
        {
            (0, Buttons.A, Keys.K),
            (1, Buttons.B, Keys.L),
            (3, Buttons.Y, Keys.I),
            (6, Buttons.Start, Keys.Space),
            (11, Buttons.DPadUp, Keys.None),
            (12, Buttons.DPadDown, Keys.None),
            (13, Buttons.DPadLeft, Keys.None),
            (14, Buttons.DPadRight, Keys.None),
        };

        private static bool fEnabled;
        private static int fDeviceIndex = -1;
        private static IntPtr fJoystick = IntPtr.Zero;
        private static bool fToggleHeld;
        private static Buttons fPressed;
        private static Vector2 fLeftStick;
        private static Vector2 fRightStick;

        static VirtualGamePad()
        {
            // MonoGame loads SDL under this name on Linux; asking for it again gives the same copy.
            NativeLibrary.SetDllImportResolver(typeof(VirtualGamePad).Assembly, (aName, aAssembly, aPath) =>
                aName == "SDL2" && OperatingSystem.IsLinux() ? NativeLibrary.Load("libSDL2-2.0.so.0") : IntPtr.Zero);
        }

        /// <summary>
        /// Plugs the pad in, unless a real pad was there at start.
        /// </summary>
        public static void Attach()
        {
            if (!fEnabled)
            {
                if (SDL_NumJoysticks() > 0)
                    return;
                fEnabled = true;
            }

            if (fJoystick == IntPtr.Zero)
            {
                fDeviceIndex = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                fJoystick = SDL_JoystickOpen(fDeviceIndex);
            }
        }

        public static void Detach()
        {
            if (fJoystick != IntPtr.Zero)
            {
                SDL_JoystickClose(fJoystick);
                SDL_JoystickDetachVirtual(fDeviceIndex);
                fJoystick = IntPtr.Zero;
            }
        }

        public static void Press(Buttons aButtons)
        {
            fPressed |= aButtons;
        }

        public static void Release(Buttons aButtons)
        {
            fPressed &= ~aButtons;
        }

        public static void Move(Vector2 aLeftStick, Vector2 aRightStick)
        {
            fLeftStick = aLeftStick;
            fRightStick = aRightStick;
        }

        /// <summary>
        /// Once a frame: F12 plugs or unplugs, then the keys and the test's calls set the state,
        /// which SDL hands to GamePad from the next frame on.
        /// </summary>
        public static void Update()
        {
            KeyboardState lKeys = Keyboard.GetState();

            if (fEnabled && lKeys.IsKeyDown(Keys.F12) && !fToggleHeld)
            {
                if (fJoystick == IntPtr.Zero)
                    Attach();
                else
                    Detach();
            }
            fToggleHeld = lKeys.IsKeyDown(Keys.F12);

            if (fJoystick == IntPtr.Zero)
                return;

            foreach (var lButton in fButtons)
                SDL_JoystickSetVirtualButton(fJoystick, lButton.Button, (byte)((lKeys.IsKeyDown(lButton.Key) || (fPressed & lButton.Pad) != 0) ? 1 : 0));

            // T F G H push the right stick; Q and E pull the left and right triggers.
            Vector2 lRightStick = fRightStick + new Vector2(Held(lKeys, Keys.H) - Held(lKeys, Keys.F), Held(lKeys, Keys.T) - Held(lKeys, Keys.G));
            float lLeftTrigger = Math.Max(Held(lKeys, Keys.Q), (fPressed & Buttons.LeftTrigger) != 0 ? 1.0f : 0.0f);
            float lRightTrigger = Math.Max(Held(lKeys, Keys.E), (fPressed & Buttons.RightTrigger) != 0 ? 1.0f : 0.0f);

            // SDL's Y axes point down, and its triggers run over the whole axis from released to
            // fully pulled.
            SetAxis(0, fLeftStick.X);
            SetAxis(1, -fLeftStick.Y);
            SetAxis(2, lRightStick.X);
            SetAxis(3, -lRightStick.Y);
            SetAxis(4, 2.0f * lLeftTrigger - 1.0f);
            SetAxis(5, 2.0f * lRightTrigger - 1.0f);
        }

        private static float Held(KeyboardState aKeys, Keys aKey)
        {
            return aKeys.IsKeyDown(aKey) ? 1.0f : 0.0f;
        }

        private static void SetAxis(int aAxis, float aValue)
        {
            SDL_JoystickSetVirtualAxis(fJoystick, aAxis, (short)(MathHelper.Clamp(aValue, -1.0f, 1.0f) * short.MaxValue));
        }

        [DllImport("SDL2")] private static extern int SDL_NumJoysticks();
        [DllImport("SDL2")] private static extern int SDL_JoystickAttachVirtual(int aType, int aAxes, int aButtons, int aHats);
        [DllImport("SDL2")] private static extern int SDL_JoystickDetachVirtual(int aDeviceIndex);
        [DllImport("SDL2")] private static extern IntPtr SDL_JoystickOpen(int aDeviceIndex);
        [DllImport("SDL2")] private static extern void SDL_JoystickClose(IntPtr aJoystick);
        [DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualButton(IntPtr aJoystick, int aButton, byte aValue);
        [DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualAxis(IntPtr aJoystick, int aAxis, short aValue);
    }
}
