/*
 * Plays arcade missions in a live game run and checks what happens inside them: flight, guns,
 * bombs, heat and cool-down, off-screen arrows, targeting modes, pause, damage, and the win and
 * lose endings. Each test reaches the main menu and starts a mission with StartMission. It then
 * drives the bomber through VirtualGamePad while stepping frames, with Until waiting a bounded
 * number of frames for a condition. Extra enemies and shells are built and added to the play's
 * private fEnemies list inside Do. Later assertions read the play's fields by name to see the
 * effect.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class MissionTests
    {
        /// <summary>
        /// Returns the play's own list object, so enemies added to it take part in the mission.
        /// </summary>
        private static List<Enemy> Enemies(GameRun aRun) => GameRun.Get<List<Enemy>>(aRun.Play, "fEnemies");

        /// <summary>
        /// Read again at every check, since the play moves between FIRST, PAUSED, WIN and LOSE.
        /// </summary>
        private static Play.Selection Selection(GameRun aRun) => GameRun.Get<Play.Selection>(aRun.Play, "fSelection");

        [Fact]
        public void ArcadeBomberFliesFiresAndBombsWhileEnemiesSpawnFlyAndShoot()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                Player lPlayer = lRun.Player;
                Assert.Equal(Play.Selection.FIRST, Selection(lRun));
                // SIMPLE targeting is the default, so the crosshairs are hidden.
                Assert.False(lPlayer.Crosshairs.Visible);

                // The view scrolls up the map; the left stick moves the bomber within it.
                Vector2 lStart = lPlayer.Plane.Position;
                float lCamera = Engine.Camera.Position.Y;
                VirtualGamePad.Move(new Vector2(1.0f, 0.0f), Vector2.Zero);
                lRun.Frames(30);
                // The camera's Y falls by exactly 1 per frame, 30 over 30 frames; smaller Y is
                // further up the map.
                Assert.Equal(lCamera - 30.0f, Engine.Camera.Position.Y);
                // A full stick push right (X of 1) carries the plane more than 10 units right in
                // those 30 frames.
                Assert.True(lPlayer.Plane.Position.X > lStart.X + 10.0f);

                // SIMPLE targeting: the right stick aims and fires.
                VirtualGamePad.Move(Vector2.Zero, new Vector2(0.0f, 1.0f));
                Assert.True(lRun.Until(() => lPlayer.Bullets.Count > 0, 5));
                // Stick Y of 1 aims up, so the first bullet sits above the plane, and firing
                // raises Heat.
                Assert.True(lPlayer.Bullets[0].Sprite.Position.Y < lPlayer.Plane.Position.Y);
                Assert.True(lPlayer.Heat > 0);
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);

                // The left trigger drops bombs.
                VirtualGamePad.Press(Buttons.LeftTrigger);
                Assert.True(lRun.Until(() => lPlayer.Bombs.Count > 0, 5));
                VirtualGamePad.Release(Buttons.LeftTrigger);

                List<Enemy> lEnemies = Enemies(lRun);
                // Waits up to 500 frames for an aircraft and for a ground unit other than the
                // mission's Target to spawn.
                Assert.True(lRun.Until(() => lEnemies.Exists(e => !e.Ground) && lEnemies.Exists(e => e.Ground && !(e is Target)), 500));
                Enemy lAircraft = lEnemies.Find(e => !e.Ground);
                // The aircraft flies a pattern other than Static, so its position changes within
                // two frames.
                Assert.NotEqual(Objective.Patterns.Static, lAircraft.Pattern);
                Vector2 lWhere = lAircraft.Sprite.Position;
                lRun.Frames(2);
                Assert.NotEqual(lWhere, lAircraft.Sprite.Position);
                Assert.True(lRun.Until(() => lEnemies.Exists(e => e.Bullets.Count > 0), 300));
                // An enemy fires within 300 frames. The shown high score is 25000.
                Assert.Equal("25000", GameRun.Get<FontSprite>(lRun.Play, "fHighScoreSprite").Text);
            }
        }

        [Fact]
        public void GunsOverheatAndTheBombRackCoolsDown()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                Player lPlayer = lRun.Player;

                // 24 volleys reach 360 heat and lock the guns for 60 frames, which keep the heat.
                VirtualGamePad.Move(Vector2.Zero, new Vector2(0.0f, 1.0f));
                // 360 heat over 24 volleys is 15 a volley. The bound of 24 * 6 frames allows up to
                // six frames per volley.
                Assert.True(lRun.Until(() => lPlayer.Heat == 360, 24 * 6));
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
                // Fifty frames after the stick is centred the heat is still 360. By 70 it has
                // started to fall, which brackets the 60-frame lock.
                lRun.Frames(50);
                Assert.Equal(360, lPlayer.Heat);
                lRun.Frames(20);
                Assert.True(lPlayer.Heat < 360);

                // One pull drops a salvo until the rack's heat reaches 120, then it cools for 300.
                VirtualGamePad.Press(Buttons.LeftTrigger);
                lRun.Frames(3);
                VirtualGamePad.Release(Buttons.LeftTrigger);
                // When the rack's 300-frame cool-down starts, its bomb heat is back at 0.
                Assert.True(lRun.Until(() => lPlayer.BombCoolDown == 300, 24 * 6));
                Assert.Equal(0, lPlayer.BombHeat);
                // Holding the trigger for 100 frames during cool-down drops nothing: bomb heat
                // stays 0. The cool-down has by then run about 100 frames, leaving between 190 and
                // 210.
                VirtualGamePad.Press(Buttons.LeftTrigger);
                lRun.Frames(100);
                VirtualGamePad.Release(Buttons.LeftTrigger);
                Assert.Equal(0, lPlayer.BombHeat);
                Assert.InRange(lPlayer.BombCoolDown, 190, 210);
            }
        }

        [Fact]
        public void ArrowsPointToEnemiesJustOffScreenAndAlwaysToTheTarget()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                Enemy lNear = null, lFar = null;
                lRun.Do(() =>
                {
                    // The camera position is the centre of the view. One bunker sits 1200 units
                    // right of it, just off screen; the other sits 2000 units left, far off.
                    lNear = new Bunker(0);
                    lNear.Sprite.Position = Engine.Camera.Position + new Vector2(1200.0f, 0.0f);
                    lFar = new Bunker(0);
                    lFar.Sprite.Position = Engine.Camera.Position + new Vector2(-2000.0f, 0.0f);
                    Enemies(lRun).Add(lNear);
                    Enemies(lRun).Add(lFar);
                });
                lRun.Frames(1);
                Enemy lTarget = Enemies(lRun).Find(e => e is Target);
                // After one frame the Target's arrow is shown. The near bunker's arrow is red and
                // points right, a rotation of pi/2 to two decimals. The far bunker gets no arrow.
                Assert.True(lTarget.Arrow.Visible);
                Assert.True(lNear.Arrow.Visible);
                Assert.Equal(MathHelper.PiOver2, lNear.Arrow.Rotation, 2);
                Assert.Equal(Color.Red, lNear.Arrow.Color);
                Assert.False(lFar.Arrow.Visible);
            }
        }

        [Fact]
        public void OnANarrowerScreenTheTargetStillStandsInItsMissionsColumn()
        {
            using (GameRun lRun = new GameRun())
            {
                // Leaving trial lets mission index 3 be unlocked and chosen below.
                Guide.IsTrialMode = false;
                lRun.ToMainMenu();
                Engine.Settings.ArcadeLevels[3] = Settings.Levels.Unlocked;
                Engine.Settings.ArcadeMission = 3;
                // What a 4:3 display gives.
                Engine.Resolution = new Vector2(1440.0f, 1080.0f);
                lRun.StartMission(Game.Modes.Arcade);
                // Mission 3's camera X is 3 * 1920, so each mission's column is 1920 units wide.
                Assert.Equal(3.0f * 1920.0f, Engine.Camera.Position.X);
                Enemy lTarget = Enemies(lRun).Find(e => e is Target);
                // On the 1440-wide view, the Target must stay within 0.4 * 1440 = 576 units either
                // side of the camera's X.
                Assert.InRange(lTarget.Sprite.Position.X - Engine.Camera.Position.X, -0.4f * 1440.0f, 0.4f * 1440.0f);
            }
        }

        [Fact]
        public void TargetingChosenInOptionsReachesTheNextMissionsBomber()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                // Opens OPTIONS, moves targeting one step right to CROSSHAIRS and accepts.
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                lRun.Press(Buttons.DPadRight);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                // The pointer is left resting at pixel (100, 100) before the mission, so the
                // checks below show the crosshairs ignore it.
                lRun.Mouse(100, 100);
                lRun.StartMission(Game.Modes.Arcade);
                Player lPlayer = lRun.Player;

                // CROSSHAIRS: shown at the centre of the view, not at the resting pointer, and they
                // stay there.
                Assert.True(lPlayer.Crosshairs.Visible);
                lRun.Frames(10);
                Vector2 lAim = lPlayer.Crosshairs.Position - Engine.Camera.Position;
                // Within 2 units of the camera position, which is the view's centre.
                Assert.True(lAim.Length() < 2.0f);

                // The right stick moves them and fires nothing; the right trigger fires toward them.
                VirtualGamePad.Move(Vector2.Zero, new Vector2(1.0f, 0.0f));
                // With CROSSHAIRS targeting, ten frames of right stick fire no bullets.
                lRun.Frames(10);
                Assert.Empty(lPlayer.Bullets);
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
                lRun.Frames(1);
                lAim = lPlayer.Crosshairs.Position - Engine.Camera.Position;
                // The crosshairs end up more than 50 units right of centre, with Y still within 2.
                Assert.True(lAim.X > 50.0f && lAim.Y < 2.0f && lAim.Y > -2.0f);
                VirtualGamePad.Press(Buttons.RightTrigger);
                Assert.True(lRun.Until(() => lPlayer.Bullets.Count > 0, 5));
                VirtualGamePad.Release(Buttons.RightTrigger);
                Vector2 lToCrosshairs = lPlayer.Crosshairs.Position - lPlayer.Plane.Position;
                float lMean = 0.0f;
                // Averages the bullet rotations. Atan2(x, -y) gives the angle from straight up,
                // turning clockwise because Y grows downward: a point dead right gives pi/2. The
                // mean must be within 0.08 radians of it.
                lPlayer.Bullets.ForEach(b => lMean += b.Sprite.Rotation / lPlayer.Bullets.Count);
                Assert.Equal(System.Math.Atan2(lToCrosshairs.X, -lToCrosshairs.Y), lMean, 0.08);
            }
        }

        [Fact]
        public void PauseStopsTheMissionResumeGoesOnAndQuitKeepsABetterHighScore()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                lRun.Key("Escape");
                Assert.Equal(Play.Selection.PAUSED, Selection(lRun));
                Vector2 lCamera = Engine.Camera.Position;
                lRun.Frames(10);
                // While paused, ten frames leave the camera exactly where it was.
                Assert.Equal(lCamera, Engine.Camera.Position);

                // A on the first pause item resumes, and the camera moves again.
                lRun.Press(Buttons.A);
                Assert.Equal(Play.Selection.FIRST, Selection(lRun));
                Assert.NotEqual(lCamera, Engine.Camera.Position);

                lRun.Press(Buttons.Start);
                Assert.Equal(Play.Selection.PAUSED, Selection(lRun));
                // The 30000 set here beats the 25000 shown at the start. Quitting through the
                // second pause item stores it as the first arcade high score.
                lRun.Play.HighScore = 30000;
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(30000, Engine.Settings.ArcadeHighScores[0]);
            }
        }

        [Fact]
        public void BombBlastDestroysAGroundUnitAndCountsIt()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                Bunker lBunker = null;
                lRun.Do(() =>
                {
                    lBunker = new Bunker(0);
                    // Placed 150 units up the screen from the bomber. The test expects bombs from
                    // a three-frame trigger pull to destroy it within 80 frames.
                    lBunker.Sprite.Position = lRun.Player.Plane.Position + new Vector2(0.0f, -150.0f);
                    Enemies(lRun).Add(lBunker);
                });
                VirtualGamePad.Press(Buttons.LeftTrigger);
                lRun.Frames(3);
                VirtualGamePad.Release(Buttons.LeftTrigger);

                Assert.True(lRun.Until(() => lBunker.Health <= 0, 80));
                // The score equals the bunker's Points, the kill list holds just that bunker, and
                // its single counter is 1.
                Assert.Equal(lBunker.Points, GameRun.Get<int>(lRun.Play, "fScore"));
                List<Enemy> lKills = GameRun.Get<List<Enemy>>(lRun.Play, "fKills");
                Assert.Same(lBunker, Assert.Single(lKills));
                Assert.Equal(1, Assert.Single(GameRun.Get<List<int>>(lRun.Play, "fKillCounters")));
            }
        }

        [Fact]
        public void FlakHurtsTheBomberOnlyInItsBurstWindow()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                AntiAir lAntiAir = null;
                Flak lLive = null, lSpent = null;
                lRun.Do(() =>
                {
                    lAntiAir = new AntiAir(0);
                    // With Guns at 0, the test expects the site's bullet list to hold only the two
                    // shells added here.
                    lAntiAir.Guns = 0;
                    lAntiAir.Sprite.Position = lRun.Player.Plane.Position + new Vector2(0.0f, -600.0f);
                    lLive = new Flak();
                    lLive.Sprite.Position = lRun.Player.Plane.Position;
                    lSpent = new Flak();
                    lSpent.Sprite.Position = lRun.Player.Plane.Position;
                    lSpent.Hit();
                    // Hit sets the second shell off at once, and Timer 11 puts it past its harmful
                    // window although it sits on the bomber.
                    lSpent.Timer = 11;
                    lAntiAir.Bullets.Add(lLive);
                    lAntiAir.Bullets.Add(lSpent);
                    Enemies(lRun).Add(lAntiAir);
                });
                int lHealth = lRun.Player.Health;
                lRun.Frames(5);
                // Five frames with both shells on the bomber cost no health: the live one has not
                // burst yet, and the spent one is past its window.
                Assert.Equal(lHealth, lRun.Player.Health);

                Assert.True(lRun.Until(() => lLive.Timer >= 1, 70));
                Assert.Equal(lHealth - 1, lRun.Player.Health);
                // By the time the live shell's Timer reaches 1, the bomber has lost exactly one
                // health. That shell has left the list, while the spent one stays.
                Assert.Same(lSpent, Assert.Single(lAntiAir.Bullets));
            }
        }

        [Fact]
        public void BombingTheTargetAndFlyingOnEndsInSuccessAndCompletesTheMission()
        {
            using (GameRun lRun = new GameRun())
            {
                Guide.IsTrialMode = false;
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                // BombTarget destroys the mission's Target. fSuccess is then set, and the score
                // includes the Target's Points.
                Enemy lTarget = lRun.BombTarget();
                Assert.True(GameRun.Get<bool>(lRun.Play, "fSuccess"));
                Assert.True(GameRun.Get<int>(lRun.Play, "fScore") >= lTarget.Points);

                // Flying on off the top of the map ends the mission.
                lRun.Do(() => Engine.Camera.Position = new Vector2(Engine.Camera.Position.X, 2.0f));
                Assert.True(lRun.Until(() => lRun.Player.AutoPilot, 10));
                Assert.True(lRun.Until(() => Selection(lRun) == Play.Selection.WIN, 400));
                GameWin lWin = GameRun.Get<GameWin>(lRun.Play, "fGameWin");
                Assert.Equal("Your mission was successful!", GameRun.Get<FontSprite>(lWin, "fTitle").Text);
                int lIndex = GameRun.Get<List<Enemy>>(lRun.Play, "fKills").IndexOf(lTarget);
                // The tally row for the target is found by its index in fKills, and it counts up
                // to x1 within 100 frames.
                Assert.True(lRun.Until(() => GameRun.Get<List<FontSprite>>(lWin, "fKillCounts")[lIndex].Text == "x1", 100));

                // CONTINUE goes on to the next mission, now unlocked.
                lRun.Play.HighScore = 40000;
                lRun.Press(Buttons.A);
                Assert.True(lRun.Until(() => lRun.State == Game.States.Arcade, 5));
                Assert.Equal(1, GameRun.Get<int>(lRun.Play, "fMission"));
                Assert.Equal(Settings.Levels.Complete, Engine.Settings.ArcadeLevels[0]);
                Assert.Equal(Settings.Levels.Unlocked, Engine.Settings.ArcadeLevels[1]);
                Assert.Equal(40000, Engine.Settings.ArcadeHighScores[0]);
                Assert.True(lRun.Until(() => !GameRun.Get<bool>(lRun.Game, "fSave"), 10));
                // Read only after fSave clears, the file holds both the level state and the new
                // score.
                string lSaved = File.ReadAllText(Path.Combine(lRun.Storage, "SavedGames", "Heavy Payload 2", "settings.xml"));
                Assert.Contains("<Levels>Complete</Levels>", lSaved);
                Assert.Contains("<int>40000</int>", lSaved);
            }
        }

        [Fact]
        public void LosingTheBomberOrLeavingTheMapWithoutTheTargetFailsTheMission()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                lRun.StartMission(Game.Modes.Arcade);
                Play lFirst = lRun.Play;
                // Zero health brings the LOSE screen within 300 frames.
                lRun.Player.Health = 0;
                Assert.True(lRun.Until(() => Selection(lRun) == Play.Selection.LOSE, 300));
                GameLose lLose = GameRun.Get<GameLose>(lRun.Play, "fGameLose");
                Assert.Equal("Your mission was a failure!", GameRun.Get<FontSprite>(lLose, "fTitle").Text);

                // TRY AGAIN loads the mission anew.
                lRun.Press(Buttons.A);
                // A different Play object shows the mission was built again rather than resumed.
                Assert.True(lRun.Until(() => lRun.State == Game.States.Arcade && lRun.Play != lFirst, 5));

                // Reaching the top of the map without bombing the Target also loses. The second
                // item then goes to the main menu, and mission 0 stays Unlocked rather than
                // Complete.
                lRun.Do(() => Engine.Camera.Position = new Vector2(Engine.Camera.Position.X, 2.0f));
                Assert.True(lRun.Until(() => Selection(lRun) == Play.Selection.LOSE, 400));
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(Settings.Levels.Unlocked, Engine.Settings.ArcadeLevels[0]);
            }
        }
    }
}
