/*
 * Drives a running game through keyboard, mouse and gamepad and checks how menus react. Key and
 * mouse events go out through Xdotool, while VirtualGamePad sets pad state directly. After each
 * input the test steps a number of frames, then reads private menu fields by name through
 * GameRun.Get. Each test builds its own GameRun in a using block, so the run is disposed even when
 * an assertion throws. Each test calls ToMainMenu before fetching fMainMenu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class InputTests
    {
        [Fact]
        public void HeldKeyRepeatsAndAReleasedButtonClicks()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                MainMenu lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");

                // Held for 33 frames, Down repeats on the first frame and 31 frames later.
                GameRun.Xdotool("keydown Down");
                // Starting from item 0, the two steps leave the selection on OPTIONS, index 2. The
                // two frames after keyup let the last step land before the read.
                lRun.Frames(33);
                GameRun.Xdotool("keyup Down");
                lRun.Frames(2);
                Assert.Equal(2, GameRun.Get<int>(lMenu, "fSelection"));

                // A acts when it is let go, not while it is held.
                VirtualGamePad.Press(Buttons.A);
                lRun.Frames(10);
                // Ten frames with A down still leave the state at MainMenu. Only the release, plus
                // three frames, opens Options, the item selected above.
                Assert.Equal(Game.States.MainMenu, lRun.State);
                VirtualGamePad.Release(Buttons.A);
                lRun.Frames(3);
                Assert.Equal(Game.States.Options, lRun.State);
            }
        }

        [Fact]
        public void MouseTakesOverTheMenusAndAKeyGivesThemBack()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                Assert.False(Engine.InputManager.UseMouse);
                MainMenu lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");
                // Item 3 is HELP. Its position is in game units, so multiplying by Engine.Scale
                // gives the window pixel the pointer is sent to.
                Vector2 lHelp = GameRun.Get<List<Option>>(lMenu, "fOptions")[3].Position * Engine.Scale;
                Point lPixel = new Point((int)lHelp.X, (int)lHelp.Y);

                lRun.Mouse(lPixel.X, lPixel.Y);
                Assert.True(Engine.InputManager.UseMouse);
                // The int truncation into lPixel is why the expected sprite position comes from
                // lPixel divided back by Scale rather than from lHelp.
                Assert.Equal(lPixel.ToVector2() / Engine.Scale, Engine.InputManager.MouseSprite.Position);
                GameRun.Xdotool("mousedown 1");
                lRun.Frames(2);
                GameRun.Xdotool("mouseup 1");
                lRun.Frames(2);
                Assert.Equal(Game.States.Help, lRun.State);

                // A single key press is enough to hand the menus back to keys and pad.
                lRun.Key("Right");
                Assert.False(Engine.InputManager.UseMouse);
            }
        }

        [Fact]
        public void LosingThePadShowsReconnectUntilStartOnIt()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                MainMenu lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");

                VirtualGamePad.Detach();
                Assert.True(lRun.Until(() => !Engine.InputManager.GamePadConnected, 10));
                // Behind the Reconnect screen the menu takes no input.
                lRun.Key("Down");
                Assert.Equal(0, GameRun.Get<int>(lMenu, "fSelection"));

                VirtualGamePad.Attach();
                Assert.True(lRun.Until(() => GamePad.GetState(PlayerIndex.One).IsConnected, 10));
                lRun.Frames(5);
                // The pad reporting as connected again for five frames is not enough; the input
                // manager still treats it as lost until Start is pressed on it.
                Assert.False(Engine.InputManager.GamePadConnected);
                lRun.Press(Buttons.Start);
                Assert.True(Engine.InputManager.GamePadConnected);

                lRun.Key("Down");
                // The selection moving from 0 to 1 shows the menu takes input again once the
                // Reconnect screen is gone.
                Assert.Equal(1, GameRun.Get<int>(lMenu, "fSelection"));
            }
        }
    }
}
