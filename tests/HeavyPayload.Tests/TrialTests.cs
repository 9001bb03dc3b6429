/*
 * In trial mode, one arcade run is played through to the WIN result and confirmed. The test then
 * checks that the first mission is marked complete, while the second stays locked and the selected
 * mission stays at 0. It also checks that both the engine's and the Guide's trial flags are still
 * set afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class TrialTests
    {
        [Fact]
        public void InTrialFinishingTheFirstMissionDoesNotMoveOn()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                lRun.BombTarget();
                lRun.Do(() => Engine.Camera.Position = new Vector2(Engine.Camera.Position.X, 2.0f));
                // The test waits, within a bounded number of frames, for the play screen's
                // selection to become WIN.
                Assert.True(lRun.Until(() => GameRun.Get<Play.Selection>(lRun.Play, "fSelection") == Play.Selection.WIN, 400));

                lRun.Press(Buttons.A);
                // In trial mode, confirming a win goes back to the main menu.
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(Settings.Levels.Complete, Engine.Settings.ArcadeLevels[0]);
                Assert.Equal(Settings.Levels.Locked, Engine.Settings.ArcadeLevels[1]);
                Assert.Equal(0, Engine.Settings.ArcadeMission);
                Assert.True(Engine.TrialMode);
                Assert.True(Guide.IsTrialMode);
            }
        }
    }
}
