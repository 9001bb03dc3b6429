using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class AdvancedTests
    {
        [Fact]
        public void BomberFliesToTheTargetsColumnBombsItAndCompletesTheAdvancedMission()
        {
            using (GameRun lRun = new GameRun())
            {
                Guide.IsTrialMode = false;
                lRun.ToMainMenu();
                // These settings are changed after ToMainMenu has loaded them, so StartMission
                // starts mission 3.
                Engine.Settings.AdvancedLevels[3] = Settings.Levels.Unlocked;
                Engine.Settings.AdvancedMission = 3;
                lRun.StartMission(Game.Modes.Advanced);
                Assert.IsType<AdvancedPlay>(lRun.Play);
                Player lPlayer = lRun.Player;
                Assert.IsType<AdvancedPlayer>(lPlayer);
                Enemy lTarget = GameRun.Get<List<Enemy>>(lRun.Play, "fEnemies").Find(e => e is Target);

                // The bomber starts at the bottom of the map, east of the target's column 3, and
                // the target's arrow leads to it.
                Assert.True(lPlayer.Plane.Position.Y > 14.0f * 1080.0f);
                Assert.True(lPlayer.Plane.Position.X > 4.0f * 1920.0f);
                Assert.True(lTarget.Arrow.Visible);

                // Steering left banks the bomber round to the west; the view turns with it.
                VirtualGamePad.Move(new Vector2(-1.0f, 0.0f), Vector2.Zero);
                // AdvancedPlayer turns by 0.005 times the X velocity a frame, so reaching about
                // -1.07 radians takes many frames; the test allows 300.
                Assert.True(lRun.Until(() => lPlayer.Plane.Rotation < -MathHelper.PiOver2 + 0.5f, 300));
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
                // The stick is centred for 60 frames; camera and plane must still match exactly,
                // since AdvancedPlayer copies both every frame.
                lRun.Frames(60);
                Assert.Equal(lPlayer.Plane.Rotation, Engine.Camera.Rotation);
                Assert.Equal(lPlayer.Plane.Position, Engine.Camera.Position);

                // Ground units spawn one screen ahead of the bomber in the turned view, not behind.
                List<Enemy> lEnemies = GameRun.Get<List<Enemy>>(lRun.Play, "fEnemies");
                List<Enemy> lSpawned = new List<Enemy>();
                // Spawning loads content, so it runs on the game thread, and the lock holds the
                // list steady while the new units are found by comparison with a copy.
                lRun.Do(() =>
                {
                    lock (lEnemies)
                        foreach (string lSpawn in new[] { "spawnBunker", "spawnTank", "spawnAntiAir" })
                        {
                            List<Enemy> lBefore = new List<Enemy>(lEnemies);
                            typeof(Play).GetMethod(lSpawn, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lRun.Play, new object[] { 3 });
                            lSpawned.AddRange(lEnemies.FindAll(e => !lBefore.Contains(e)));
                        }
                });
                Assert.NotEmpty(lSpawned);
                // Up the view is (sin, -cos) of the camera rotation, so this sum is minus the
                // offset along it; below -900 means more than 900 units ahead.
                float lCos = (float)Math.Cos(Engine.Camera.Rotation), lSin = (float)Math.Sin(Engine.Camera.Rotation);
                foreach (Enemy lEnemy in lSpawned)
                {
                    Vector2 lOffset = lEnemy.Sprite.Position - Engine.Camera.Position;
                    Assert.True(-lSin * lOffset.X + lCos * lOffset.Y < -900.0f);
                }
                // The spawned units are removed again, on the game thread and under the lock.
                lRun.Do(() => { lock (lEnemies) lEnemies.RemoveAll(lSpawned.Contains); });

                // Forward flies it the way it faces, the view following, to the target's column.
                VirtualGamePad.Move(new Vector2(0.0f, 1.0f), Vector2.Zero);
                // Stick up flies forward, until X lies within 960 of 5760, for at most 1500
                // frames.
                Assert.True(lRun.Until(() => Math.Abs(lPlayer.Plane.Position.X - 3.0f * 1920.0f) < 960.0f, 1500));
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
                Assert.Equal(lPlayer.Plane.Position, Engine.Camera.Position);

                lRun.BombTarget();
                Assert.True(lPlayer.AutoPilot);
                Assert.True(lRun.Until(() => GameRun.Get<Play.Selection>(lRun.Play, "fSelection") == Play.Selection.WIN, 400));
                // DPadDown then A on the win screen returns to the main menu, where mission 3
                // shows as complete and mission 4 as unlocked and selected.
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(Settings.Levels.Complete, Engine.Settings.AdvancedLevels[3]);
                Assert.Equal(Settings.Levels.Unlocked, Engine.Settings.AdvancedLevels[4]);
                Assert.Equal(4, Engine.Settings.AdvancedMission);
            }
        }
    }
}
