/*
 * Checks that settings are saved and loaded. Choosing a mission writes settings.xml under
 * SavedGames/Heavy Payload 2 in the run's storage root, and a second run on that root reads it
 * back. A save that still holds 9 missions is grown to 18 on load. When the save folder
 * disappears, the game waits on a storage screen until START picks a device again. Each test works
 * in its own temporary folder and deletes it afterwards.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class StorageTests
    {
        [Fact]
        public void SettingsAreWrittenToTheContainerAndReadBackByTheNextRun()
        {
            // A fresh GUID folder per run keeps saves from different tests or runs apart.
            string lStorage = Path.Combine(Path.GetTempPath(), "heavy-payload-tests", Guid.NewGuid().ToString("N"));
            try
            {
                using (GameRun lRun = new GameRun(lStorage))
                {
                    lRun.ToMainMenu();
                    Engine.Settings.AdvancedHighScores[5] = 12345;
                    // Choosing a mission saves the settings.
                    lRun.Press(Buttons.A);
                    // The second A picks the first mission, which moves on to difficulty and
                    // starts a save.
                    lRun.Press(Buttons.A);
                    Assert.Equal(Game.States.Difficulty, lRun.State);
                    // fSave clears once the write has finished.
                    Assert.True(lRun.Until(() => !GameRun.Get<bool>(lRun.Game, "fSave"), 10));
                    Assert.True(File.Exists(Path.Combine(lStorage, "SavedGames", "Heavy Payload 2", "settings.xml")));
                }
                // A new run on the same storage root must see the score written by the first run.
                using (GameRun lRun = new GameRun(lStorage))
                {
                    lRun.ToMainMenu();
                    Assert.Equal(12345, Engine.Settings.AdvancedHighScores[5]);
                }
            }
            finally
            {
                Directory.Delete(lStorage, true);
            }
        }

        [Fact]
        public void AnOldSaveWithFewerMissionsIsUpgradedOnLoad()
        {
            string lStorage = Path.Combine(Path.GetTempPath(), "heavy-payload-tests", Guid.NewGuid().ToString("N"));
            // The XDG data folder is pointed at the temporary root, so the storage device picked
            // next lives there.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", lStorage);
            try
            {
                // The storage device is chosen synchronously through the Begin/End pair, without a
                // running game.
                Engine.StorageDevice = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(PlayerIndex.One, null, null));
                Settings lOld = new Settings();
                // Both arrays are given the old length of 9 missions.
                lOld.ArcadeLevels = new Settings.Levels[9];
                Array.Fill(lOld.ArcadeLevels, Settings.Levels.Complete);
                lOld.AdvancedLevels = new Settings.Levels[9];
                lOld.AdvancedLevels[0] = Settings.Levels.Complete;
                lOld.AdvancedLevels[1] = Settings.Levels.Unlocked;
                // Save reports success with true.
                Assert.True(lOld.Save());

                Settings lLoaded = Settings.Load();
                Assert.Equal(18, lLoaded.ArcadeLevels.Length);
                Assert.All(lLoaded.ArcadeLevels[..8], l => Assert.Equal(Settings.Levels.Complete, l));
                // The last old mission is open again, so that completing it opens the new ones.
                Assert.Equal(Settings.Levels.Unlocked, lLoaded.ArcadeLevels[8]);
                // The nine missions added by the upgrade start locked.
                Assert.All(lLoaded.ArcadeLevels[9..], l => Assert.Equal(Settings.Levels.Locked, l));
                Assert.Equal(18, lLoaded.AdvancedLevels.Length);
                // Advanced progress is kept as it was: the first two entries are unchanged and the
                // rest stay locked.
                Assert.Equal(new[] { Settings.Levels.Complete, Settings.Levels.Unlocked, Settings.Levels.Locked }, lLoaded.AdvancedLevels[..3]);
                Assert.Equal(Settings.Levels.Locked, lLoaded.AdvancedLevels[8]);
            }
            finally
            {
                // Engine.StorageDevice is static, so it is cleared so that later tests do not pick
                // up this device.
                Engine.StorageDevice = null;
                Directory.Delete(lStorage, true);
            }
        }

        [Fact]
        public void LosingStorageShowsReconnectUntilStartSelectsItAndTheSaveGoesThrough()
        {
            using (GameRun lRun = new GameRun())
            {
                lRun.ToMainMenu();
                string lDevice = Path.Combine(lRun.Storage, "SavedGames");
                // Removing the SavedGames folder makes the storage device report as disconnected.
                Directory.Delete(lDevice, true);

                lRun.Press(Buttons.A);
                lRun.Press(Buttons.A);
                Assert.Equal(Game.States.Difficulty, lRun.State);
                // The save stays pending because it cannot be written.
                Assert.True(GameRun.Get<bool>(lRun.Game, "fSave"));
                Assert.False(Engine.StorageDevice.IsConnected);
                // The storage screen takes only START.
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.Difficulty, lRun.State);

                lRun.Press(Buttons.Start);
                // START selects storage again, and the pending save then completes.
                Assert.True(lRun.Until(() => !GameRun.Get<bool>(lRun.Game, "fSave"), 10));
                Assert.True(File.Exists(Path.Combine(lDevice, "Heavy Payload 2", "settings.xml")));
                // B from the difficulty screen goes back to mission select.
                lRun.Press(Buttons.B);
                Assert.Equal(Game.States.Mission, lRun.State);
            }
        }
    }
}
