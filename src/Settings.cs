/*
 * Holds the game's saved options: display size and mode, volume and aiming mode. For each of the
 * arcade and advanced modes it also holds an 18-entry array of mission states, an 18-entry array
 * of high scores, the last mission and the difficulty. Load reads them from settings.xml in a
 * storage container through XmlSerializer, padding arrays from shorter saves. It returns defaults
 * when there is no device or file, and null on any failure. Save deletes and rewrites the file and
 * reports success as a bool.
 */
using System;

using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace Heavy_Payload
{
    // class definition
    public class Settings
    {
        // enumerations
        public enum Levels { Locked, Unlocked, Complete }
        /// <summary>
        /// How the guns aim: Simple fires where the right stick points, with no crosshairs;
        /// Advanced fires at the crosshairs with the mouse's left button or the right trigger.
        /// </summary>
        public enum TargetModes { Simple, Advanced }

        // fields
        protected bool fFullscreen;
        protected int fWidth;
        protected int fHeight;
        protected float fVolume;

        /// <summary>
        /// Indexed by mission number from 0; SelectMission greys entries that are Locked.
        /// </summary>
        protected Levels[] fArcadeLevels;
        protected int[] fArcadeHighScores;
        /// <summary>
        /// Mission index that SelectMission shows as selected when it opens.
        /// </summary>
        protected int fArcadeMission;
        protected int fArcadeDifficulty;

        protected Levels[] fAdvancedLevels;
        /// <summary>
        /// AdvancedPlay.Start reads this by mission index for the high score it displays.
        /// </summary>
        protected int[] fAdvancedHighScores;
        protected int fAdvancedMission;
        protected int fAdvancedDifficulty;

        protected TargetModes fTargetMode;

        // constructors
        public Settings()
        {
            // arcade
            Levels[] aArcadeLevels =
            {
                Levels.Unlocked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked
            };

            // Starting best scores: 25000 for each of the 18 arcade missions.
            int[] aArcadeHighScores =
            {
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
            };


            // advanced
            Levels[] aAdvancedLevels =
            {
                Levels.Unlocked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked
            };

            // Advanced defaults are lower, at 10000 per mission.
            int[] aAdvancedHighScores =
            {
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
            };


            // base fields
            Fullscreen = true;
            // Defaults are fullscreen at 1920 by 1080.
            Width = 1920;
            Height = 1080;

            // Aiming starts in Simple mode and volume at 0.8.
            TargetMode = TargetModes.Simple;
            Volume = 0.8f;


            // arcade fields
            ArcadeLevels = aArcadeLevels;
            ArcadeHighScores = aArcadeHighScores;
            ArcadeMission = 0;
            // Both modes start on mission 0 at difficulty 1, with only mission 0 Unlocked.
            ArcadeDifficulty = 1;


            // advanced fields
            AdvancedLevels = aAdvancedLevels;
            AdvancedHighScores = aAdvancedHighScores;
            AdvancedMission = 0;
            AdvancedDifficulty = 1;
        }

        // methods
        public static Settings Load()
        {
            // local variables
            StorageContainer aStorageContainer = null;
            // Fixed file name inside the "Heavy Payload 2" container; Save writes the same name.
            string aFilename = "settings.xml";
            Stream aStream = null;
            XmlSerializer aSerializer;


            // arcade
            Levels[] aArcadeLevels = 
            {
                Levels.Unlocked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked
            };

            // These default arrays match the constructor's; Load keeps its own copies to pad saves
            // that hold fewer missions.
            int[] aArcadeHighScores =
            {
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
                25000, 25000, 25000,
            };


            // advanced
            Levels[] aAdvancedLevels =
            {
                Levels.Unlocked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked,
                Levels.Locked, Levels.Locked, Levels.Locked
            };

            // Used only when the loaded advanced high scores are null.
            int[] aAdvancedHighScores =
            {
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
                10000, 10000, 10000,
            };


            // local variables
            Settings aSettings = new Settings();


            // aSettings starts as the constructor's defaults, so with no device, a disconnected
            // one or no file, those come back unchanged. Any exception below sets the result to
            // null instead, and the caller gets no settings at all.
            try
            {
                // find storage device
                if (Engine.StorageDevice != null && Engine.StorageDevice.IsConnected)
                {
                    // open container
                    IAsyncResult aResult = Engine.StorageDevice.BeginOpenContainer("Heavy Payload 2", null, null);
                    // WaitOne blocks the calling thread until the container has opened; the wait
                    // handle is closed only after EndOpenContainer has taken the result.
                    aResult.AsyncWaitHandle.WaitOne();
                    aStorageContainer = Engine.StorageDevice.EndOpenContainer(aResult);
                    aResult.AsyncWaitHandle.Close();


                    // find file
                    if (aStorageContainer.FileExists(aFilename))
                    {
                        // open file
                        aStream = aStorageContainer.OpenFile(aFilename, FileMode.Open);
                        aSerializer = new XmlSerializer(typeof(Settings));
                        // XmlSerializer builds the object through the parameterless constructor
                        // and then sets the public properties found in the file.
                        aSettings = (Settings)aSerializer.Deserialize(aStream);


                        // arcade
                        // old levels
                        if (aSettings.ArcadeLevels.Length < aArcadeLevels.Length)
                        {
                            // A save with fewer than 18 mission states is copied over the front of
                            // the defaults, and later missions stay Locked. Example: 9 saved
                            // entries all Complete give indexes 0 to 7 Complete, index 8 Unlocked
                            // by the next check, and 9 to 17 Locked.
                            for (int i = 0; i < aSettings.ArcadeLevels.Length; i++)
                                aArcadeLevels[i] = aSettings.ArcadeLevels[i];

                            // Only the last carried-over entry is checked; a Complete there is
                            // turned back to Unlocked.
                            if (aArcadeLevels[aSettings.ArcadeLevels.Length - 1] == Levels.Complete)
                                aArcadeLevels[aSettings.ArcadeLevels.Length - 1] = Levels.Unlocked;

                            // The padded array replaces the loaded one, so it now holds 18
                            // entries.
                            aSettings.ArcadeLevels = aArcadeLevels;
                        }

                        // new high scores
                        if (aSettings.ArcadeHighScores == null)
                            aSettings.ArcadeHighScores = aArcadeHighScores;


                        // advanced
                        // old levels
                        if (aSettings.AdvancedLevels.Length < aAdvancedLevels.Length)
                        {
                            // Same padding for advanced mode, using the advanced defaults.
                            for (int i = 0; i < aSettings.AdvancedLevels.Length; i++)
                                aAdvancedLevels[i] = aSettings.AdvancedLevels[i];

                            if (aAdvancedLevels[aSettings.AdvancedLevels.Length - 1] == Levels.Complete)
                                aAdvancedLevels[aSettings.AdvancedLevels.Length - 1] = Levels.Unlocked;

                            // As with arcade, the padded advanced array replaces the shorter
                            // loaded one.
                            aSettings.AdvancedLevels = aAdvancedLevels;
                        }

                        // new high scores
                        if (aSettings.AdvancedHighScores == null)
                            aSettings.AdvancedHighScores = aAdvancedHighScores;
                    }
                }
            }
            catch
            {
                // clear settings
                aSettings = null;
            }


            // Stream and container are closed in separate try blocks, so a failure closing one
            // still lets the other close, and neither changes the value returned.
            try
            {
                // close stream
                if (aStream != null)
                    aStream.Close();
            }
            catch
            {
            }

            try
            {
                // dispose container
                if (aStorageContainer != null)
                    aStorageContainer.Dispose();
            }
            catch
            {
            }


            // return settings
            return aSettings;
        }

        /// <summary>
        /// Returns true when nothing was written because no device is connected, since aSaved
        /// starts true and only an exception clears it.
        /// </summary>
        public bool Save()
        {
            // local variables
            StorageContainer aStorageContainer = null;
            string aFilename = "settings.xml";
            Stream aStream = null;
            XmlSerializer aSerializer;
            bool aSaved = true;


            try
            {
                // find storage device
                if (Engine.StorageDevice != null && Engine.StorageDevice.IsConnected)
                {
                    // open container
                    IAsyncResult aResult = Engine.StorageDevice.BeginOpenContainer("Heavy Payload 2", null, null);
                    // Waits for the container the same way Load does, blocking the caller until it
                    // opens.
                    aResult.AsyncWaitHandle.WaitOne();
                    aStorageContainer = Engine.StorageDevice.EndOpenContainer(aResult);
                    aResult.AsyncWaitHandle.Close();


                    // delete file, if it already exists
                    if (aStorageContainer.FileExists(aFilename))
                        aStorageContainer.DeleteFile(aFilename);


                    // create file
                    aStream = aStorageContainer.CreateFile(aFilename);
                    // Serializing by the runtime type writes the same public properties that Load
                    // reads back.
                    aSerializer = new XmlSerializer(this.GetType());
                    aSerializer.Serialize(aStream, this);
                }
            }
            catch
            {
                // Any exception while opening, deleting or writing makes Save report false.
                aSaved = false;
            }


            // Cleanup mirrors Load: each close has its own try, and its failures are ignored.
            try
            {
                // close stream
                if (aStream != null)
                    aStream.Close();
            }
            catch
            {
            }

            try
            {
                // dispose container
                if (aStorageContainer != null)
                    aStorageContainer.Dispose();
            }
            catch
            {
            }


            // return value
            return aSaved;
        }

        // properties
        public bool Fullscreen
        {
            get { return fFullscreen; }
            set { fFullscreen = value; }
        }

        public int Width
        {
            get { return fWidth; }
            set { fWidth = value; }
        }

        public int Height
        {
            get { return fHeight; }
            set { fHeight = value; }
        }

        public float Volume
        {
            get { return fVolume; }
            set { fVolume = value; }
        }

        /// <summary>
        /// Setters keep the array reference given, so a caller still holding that array sees later
        /// changes.
        /// </summary>
        public Levels[] ArcadeLevels
        {
            get { return fArcadeLevels; }
            set { fArcadeLevels = value; }
        }

        /// <summary>
        /// Load replaces a null value read from the file with the 25000 defaults.
        /// </summary>
        public int[] ArcadeHighScores
        {
            get { return fArcadeHighScores; }
            set { fArcadeHighScores = value; }
        }

        public int ArcadeMission
        {
            get { return fArcadeMission; }
            set { fArcadeMission = value; }
        }

        public int ArcadeDifficulty
        {
            get { return fArcadeDifficulty; }
            set { fArcadeDifficulty = value; }
        }

        public Levels[] AdvancedLevels
        {
            get { return fAdvancedLevels; }
            set { fAdvancedLevels = value; }
        }

        /// <summary>
        /// Load replaces a null value read from the file with the 10000 defaults.
        /// </summary>
        public int[] AdvancedHighScores
        {
            get { return fAdvancedHighScores; }
            set { fAdvancedHighScores = value; }
        }

        public int AdvancedMission
        {
            get { return fAdvancedMission; }
            set { fAdvancedMission = value; }
        }

        public int AdvancedDifficulty
        {
            get { return fAdvancedDifficulty; }
            set { fAdvancedDifficulty = value; }
        }

        public TargetModes TargetMode
        {
            get { return fTargetMode; }
            set { fTargetMode = value; }
        }
    }
}
