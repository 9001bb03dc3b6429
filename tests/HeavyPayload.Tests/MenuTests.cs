/*
 * Walks the front-end menus: main menu, trial purchase prompt, options, help, mission select and
 * difficulty. Each test starts a fresh GameRun and reaches the main menu. It then moves between
 * Game.States with pad presses or keys and reads private fields by name to check selections,
 * labels and saved settings. Where a choice must act on release, the test holds the button on
 * VirtualGamePad for a few frames and lets go by hand. Where settings are saved, the test waits
 * for the game's fSave flag to clear before reading settings.xml under the run's Storage folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuMovesWithKeysPadAndStickChoosesAndExitEndsTheGame()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                MainMenu lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");
                // The label order fixes the indexes used in every test: 0 ARCADE MODE, 1 ADVANCED
                // MODE, 2 OPTIONS, 3 HELP, 4 EXIT. Each label is the Text of the first FontSprite
                // in its Option.
                Assert.Equal(new[] { "ARCADE MODE", "ADVANCED MODE", "OPTIONS", "HELP", "EXIT" },
                    GameRun.Get<List<Option>>(lMenu, "fOptions").ConvertAll(o => o.Options[0].Text));

                lRun.Press(Buttons.DPadDown);
                Assert.Equal(1, GameRun.Get<int>(lMenu, "fSelection"));
                // A full stick push down (Y of -1), held four frames and then centred, moves the
                // selection one step from 1 to 2, as the D-pad does.
                VirtualGamePad.Move(new Vector2(0.0f, -1.0f), Vector2.Zero);
                lRun.Frames(4);
                VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
                lRun.Frames(2);
                Assert.Equal(2, GameRun.Get<int>(lMenu, "fSelection"));
                lRun.Key("Up");
                Assert.Equal(1, GameRun.Get<int>(lMenu, "fSelection"));

                // Return on item 1 picks ADVANCED MODE. This opens mission select with the game's
                // fMode set to Advanced, and B from there returns to the main menu.
                lRun.Key("Return");
                Assert.Equal(Game.States.Mission, lRun.State);
                Assert.Equal(Game.Modes.Advanced, GameRun.Get<Game.Modes>(lRun.Game, "fMode"));
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.MainMenu, lRun.State);

                // Up from the first item goes round to EXIT.
                lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");
                lRun.Press(Buttons.DPadUp);
                Assert.Equal(4, GameRun.Get<int>(lMenu, "fSelection"));
                // A is held three frames and released by hand on EXIT. The test then allows five
                // frames for the run to end in the Exit state.
                VirtualGamePad.Press(Buttons.A);
                lRun.Frames(3);
                VirtualGamePad.Release(Buttons.A);
                Assert.True(lRun.Until(() => lRun.Ended, 5));
                Assert.Equal(Game.States.Exit, lRun.State);
            }
        }

        [Fact]
        public void TrialPurchasePromptOpensTheMarketplaceAndTheGameStaysInTrial()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                MainMenu lMenu = GameRun.Get<MainMenu>(lRun.Game, "fMainMenu");
                // In trial the main menu shows both the Y button sprite and the purchase text.
                Assert.True(GameRun.Get<TextureSprite>(lMenu, "fButtonY").Visible);
                Assert.True(GameRun.Get<FontSprite>(lMenu, "fPurchase").Visible);

                // Console output is captured only around the Y press. The original writer is
                // restored in finally, so a throwing press cannot leave later output going into
                // this StringWriter.
                TextWriter lConsole = Console.Out;
                StringWriter lOutput = new StringWriter();
                Console.SetOut(lOutput);
                try
                {
                    lRun.Press(Buttons.Y);
                }
                finally
                {
                    Console.SetOut(lConsole);
                }
                // The captured text shows the purchase prompt closed with no sale. Two frames
                // later Engine.TrialMode is still true.
                Assert.Contains("nothing was bought", lOutput.ToString());
                lRun.Frames(2);
                Assert.True(Engine.TrialMode);
            }
        }

        [Fact]
        public void OptionsAcceptSetsVolumeAndTargetingAndSavesAndCancelKeepsThem()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                // Two downs from item 0 reach OPTIONS, index 2.
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Options, lRun.State);
                OptionMenu lOptions = GameRun.Get<OptionMenu>(lRun.Game, "fOptionMenu");
                // Row 0 is targeting and row 1 is volume; the defaults are SIMPLE and 80.
                Assert.Equal("SIMPLE", lOptions.GetSelectedValue(0));
                Assert.Equal("80", lOptions.GetSelectedValue(1));

                // Right moves targeting one step to CROSSHAIRS. Down moves to volume, where two
                // lefts take 80 to 70. The steps are 10 each, and the chosen 70 is stored as 0.7.
                lRun.Press(Buttons.DPadRight);
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.DPadLeft);
                lRun.Press(Buttons.DPadLeft);
                // A accepts and returns to MainMenu. Engine.Settings and SoundEffect.MasterVolume
                // both take the new values at once.
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(Settings.TargetModes.Advanced, Engine.Settings.TargetMode);
                Assert.Equal(0.7f, Engine.Settings.Volume);
                Assert.Equal(0.7f, SoundEffect.MasterVolume);
                // The file is read only after fSave clears, within 10 frames. It holds the enum
                // name and the float as XML elements.
                Assert.True(lRun.Until(() => !GameRun.Get<bool>(lRun.Game, "fSave"), 10));
                string lSaved = File.ReadAllText(Path.Combine(lRun.Storage, "SavedGames", "Heavy Payload 2", "settings.xml"));
                Assert.Contains("<TargetMode>Advanced</TargetMode>", lSaved);
                Assert.Contains("<Volume>0.7</Volume>", lSaved);

                // Reopened, the options show what was saved; B leaves them as they were.
                lRun.Press(Buttons.DPadDown);
                // The same two downs reach OPTIONS again, so the main menu selection is back at
                // item 0 after the options close.
                lRun.Press(Buttons.DPadDown);
                lRun.Press(Buttons.A);
                lOptions = GameRun.Get<OptionMenu>(lRun.Game, "fOptionMenu");
                Assert.Equal("CROSSHAIRS", lOptions.GetSelectedValue(0));
                Assert.Equal("70", lOptions.GetSelectedValue(1));
                // This change is thrown away by B, so TargetMode stays Advanced.
                lRun.Press(Buttons.DPadLeft);
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.MainMenu, lRun.State);
                Assert.Equal(Settings.TargetModes.Advanced, Engine.Settings.TargetMode);
            }
        }

        [Fact]
        public void HelpGoesBackWithAOrB()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                // The loop runs twice, leaving Help once with A and once with B.
                foreach (Buttons lBack in new[] { Buttons.A, Buttons.B })
                {
                    // Two ups from item 0 wrap to 4 and then 3, HELP. That this also works on the
                    // second pass shows the main menu is back at item 0 after Help closes.
                    lRun.Press(Buttons.DPadUp);
                    lRun.Press(Buttons.DPadUp);
                    lRun.Press(Buttons.A);
                    Assert.Equal(Game.States.Help, lRun.State);
                    lRun.Press(lBack);
                    Assert.Equal(Game.States.MainMenu, lRun.State);
                }
            }
        }

        [Fact]
        public void MissionSelectGreysAllButTheFirstMissionInTrialAndAcceptsOnlyIt()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                // A on item 0, ARCADE MODE, opens mission select.
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Mission, lRun.State);
                SelectMission lSelect = GameRun.Get<SelectMission>(lRun.Game, "fSelectMission");
                // All 18 missions are choices within a single Option row. In trial, every mission
                // after the first is drawn gray.
                List<FontSprite> lMissions = GameRun.Get<List<Option>>(lSelect, "fOptions")[0].Options;
                Assert.Equal(18, lMissions.Count);
                Assert.Equal("18: OIL REFINERY 2", lMissions[17].Text);
                Assert.All(lMissions.GetRange(1, 17), m => Assert.Equal(Color.Gray, m.Color));

                // Right moves to mission 2, but A on a gray mission leaves the state at Mission.
                lRun.Press(Buttons.DPadRight);
                Assert.Equal("02: REFINERY", lSelect.GetSelectedValue(0));
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Mission, lRun.State);

                // Back on mission 1, A opens difficulty and stores index 0 as ArcadeMission. Two
                // Bs then step back through Mission to the main menu.
                lRun.Press(Buttons.DPadLeft);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Difficulty, lRun.State);
                Assert.Equal(0, Engine.Settings.ArcadeMission);
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.Mission, lRun.State);
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.MainMenu, lRun.State);
            }
        }

        [Fact]
        public void DifficultyStartsAtTheSavedOneAndStartsTheMissionBehindTheLoadingScreen()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                // Setting the saved arcade difficulty to 3 before the screen opens makes it start
                // on 1945: EXTREME.
                Engine.Settings.ArcadeDifficulty = 3;
                lRun.Press(Buttons.A);
                lRun.Press(Buttons.A);
                SelectDifficulty lSelect = GameRun.Get<SelectDifficulty>(lRun.Game, "fSelectDifficulty");
                Assert.Equal("1945: EXTREME", lSelect.GetSelectedValue(0));

                // Left moves one step, to difficulty 2. A is held three frames and released by
                // hand so the choice acts on release.
                lRun.Press(Buttons.DPadLeft);
                VirtualGamePad.Press(Buttons.A);
                lRun.Frames(3);
                VirtualGamePad.Release(Buttons.A);
                Assert.True(lRun.Until(() => lRun.State == Game.States.LoadingGame, 3));
                Splash lLoading = GameRun.Get<Splash>(lRun.Game, "fSplash");
                // The state passes through LoadingGame, whose splash shows the Backgrounds/Loading
                // texture, before Arcade.
                Assert.Equal("Backgrounds/Loading", GameRun.Get<TextureSprite>(lLoading, "fBackground").Texture.Name);
                // The save that the choice asked for comes first.
                Assert.True(lRun.Until(() => lRun.State == Game.States.Arcade, 3));
                // Both the play's fDifficulty and the saved ArcadeDifficulty hold 2, one below the
                // starting 3.
                Assert.Equal(2, GameRun.Get<int>(lRun.Play, "fDifficulty"));
                Assert.Equal(2, Engine.Settings.ArcadeDifficulty);
            }
        }
    }
}
