/*
 * Drives the whole program as a state machine over States, holding one screen object per state and
 * building a fresh one on each transition. Update gives priority first to a missing gamepad from
 * the main menu onward, then to pending settings loads and saves, which first need a storage
 * device, and only then runs the current state. In play, the Selection returned by Play records
 * scores, unlocks missions and picks the next state. Draw follows the same priority, so the screen
 * shown matches the branch Update took.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Heavy_Payload
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        public enum States
        {
            Loading,
            Splash,
            Start,
            MainMenu,
            Mission,
            Difficulty,
            LoadingGame,
            Arcade,
            Advanced,
            Options,
            Help,
            Exit
        }

        public enum Modes
        {
            Arcade,
            Advanced
        }

        protected States fState;
        protected Modes fMode;
        protected Splash fSplash;
        protected Start fStart;
        protected MainMenu fMainMenu;
        protected SelectDifficulty fSelectDifficulty;
        protected SelectMission fSelectMission;
        protected OptionMenu fOptionMenu;
        protected Help fHelp;
        protected Reconnect fReconnect;
        protected ReconnectStorage fReconnectStorage;
        /// <summary>
        /// Pending storage-selector call; null means no selector is in flight.
        /// </summary>
        protected System.IAsyncResult fResult;
        protected Play fPlay;
        protected Audio fBackgroundAudio;
        /// <summary>
        /// Zero-based mission index into the Settings level and high-score arrays.
        /// </summary>
        protected int fMission;
        /// <summary>
        /// Difficulty as the chosen year minus 1942, passed on to Play and from there to Enemy's
        /// Modifier.
        /// </summary>
        protected int fDifficulty;
        /// <summary>
        /// Frame counter for the opening splash screen.
        /// </summary>
        protected int fTimer;
        /// <summary>
        /// Load and save requests. While either is set, Update handles storage instead of running
        /// the current state, and each request is cleared only once it succeeds.
        /// </summary>
        protected bool fLoad;
        protected bool fSave;

        public Game()
        {
            Components.Add(new GamerServicesComponent(this));
            Content.RootDirectory = "Content";
            TargetElapsedTime = System.TimeSpan.FromTicks(166666); //60fps

            Engine.GraphicsDeviceManager = new GraphicsDeviceManager(this);

            // These back-buffer values are only a starting point; the Loading state later replaces
            // the size with the display mode's.
            Engine.GraphicsDeviceManager.IsFullScreen = true;
            Engine.GraphicsDeviceManager.PreferredBackBufferWidth = 1920;
            Engine.GraphicsDeviceManager.PreferredBackBufferHeight = 1080;
            Engine.GraphicsDeviceManager.PreferredBackBufferFormat = SurfaceFormat.Color;
            Engine.GraphicsDeviceManager.PreferMultiSampling = true;

            // Sound starts muted. A successful settings load, or the Options screen, sets
            // MasterVolume from the stored volume.
            SoundEffect.MasterVolume = 0.0f;

            fResult = null;
            fState = States.Loading;
            fMode = Modes.Arcade;
            fTimer = 0;
            fLoad = false;
            fSave = false;
        }

        protected override void LoadContent()
        {
            // Fills the shared Engine statics that every screen and game object relies on.
            // Engine.Ready is set last, so the Loading state waits until this has finished.
            Engine.ContentManager = Content;
            Engine.GraphicsDevice = GraphicsDevice;
            Engine.SpriteBatch = new SpriteBatch(GraphicsDevice);
            Engine.InputManager = new InputManager();
            Engine.AudioManager = new AudioManager();
            Engine.AsyncManager = new AsyncManager();
            Engine.Initialize();

            Viewport lViewport = Engine.GraphicsDevice.Viewport;
            lViewport.Width = Engine.GraphicsDevice.DisplayMode.Width;
            lViewport.Height = Engine.GraphicsDevice.DisplayMode.Height;
            Engine.GraphicsDevice.Viewport = lViewport;
            // The logical height is fixed at 1080 and the width follows the aspect ratio. A
            // 1280x720 display still gives 1920x1080, while 1680x1050 gives 1728x1080.
            Engine.Resolution = new Vector2(1080.0f * ((float)Engine.GraphicsDevice.Viewport.Width / (float)Engine.GraphicsDevice.Viewport.Height), 1080.0f); //dont resize, adjust the view instead
            Engine.TitleSafeArea = Engine.GraphicsDevice.DisplayMode.TitleSafeArea;
            Engine.InputManager.UseMouse = false;
            // The mission-advance checks in the play states require TrialMode to be false.
            Engine.TrialMode = true;
            Engine.Ready = true;
        }

        protected override void Update(GameTime aGameTime)
        {
            Engine.Update(aGameTime);

            // Enum order makes this cover MainMenu through Exit, so Loading, Splash and Start are
            // never paused for a missing gamepad. fReconnect is created in Loading, before any
            // state that reaches this branch.
            if (fState >= States.MainMenu && !Engine.InputManager.GamePadConnected) //Connect preferably with a gamepad, use keyboard and/or mouse as a fallback
            {
                fReconnect.Update(aGameTime);
            }
            else
            {
                if (fLoad || fSave) //Connect with a storage device
                {
                    if (!Engine.StorageDeviceSelected)
                    {
                        // A selector opens only when none is pending and the system guide is
                        // closed. Without a signed-in profile the device step is marked done and
                        // StorageDevice stays null.
                        if (fResult == null && !Guide.IsVisible)
                        {
                            if (Gamer.SignedInGamers[Engine.InputManager.PlayerIndex] != null)
                            {
                                fResult = StorageDevice.BeginShowSelector(Engine.InputManager.PlayerIndex, null, null);
                            }
                            else
                            {
                                Engine.StorageDeviceSelected = true; //no profile, use trial mode
                            }
                            
                            // Clearing the device whenever a new selection starts keeps a
                            // previously chosen device from being reused.
                            Engine.StorageDevice = null;
                        }

                        // Polled every frame until the asynchronous selector finishes. A null or
                        // disconnected result still marks selection done but leaves StorageDevice
                        // null.
                        if (fResult != null && fResult.IsCompleted)
                        {
                            Engine.StorageDeviceSelected = true;

                            StorageDevice lDevice = StorageDevice.EndShowSelector(fResult);

                            if (lDevice != null && lDevice.IsConnected)
                            {
                                Engine.StorageDevice = lDevice;
                            }

                            fResult = null;
                        }
                    }
                    else if (Engine.StorageDevice != null && !Engine.StorageDevice.IsConnected)
                    {
                        // A device that was chosen and then removed shows ReconnectStorage.
                        // Selection 0 restarts device selection; any other result keeps waiting
                        // here.
                        int lSelection = fReconnectStorage.Update(aGameTime);

                        if (lSelection == 0) //Reconnect
                        {
                            Engine.StorageDeviceSelected = false;
                            Engine.StorageDevice = null;
                        }
                    }
                    else
                    {
                        if (fLoad)
                        {
                            // Load is retried every frame until Settings.Load returns a value, and
                            // save until Save returns true. When both are pending, the load runs
                            // first in the same frame.
                            Settings lSettings = Settings.Load();

                            if (lSettings != null)
                            {
                                //load settings
                                Engine.Settings = lSettings;
                                SoundEffect.MasterVolume = Engine.Settings.Volume;
                                fLoad = false;
                            }
                        }
                        
                        if (fSave)
                        {
                            if (Engine.Settings.Save())
                            {
                                fSave = false;
                            }
                        }
                    }
                }
                else //Normal execution
                {
                    switch (fState)
                    {
                        case States.Loading:
                        {
                            // Waits for LoadContent to set Engine.Ready.
                            if (!Engine.Ready)
                                break;

                            //inital setup stuff
                            Engine.GraphicsDeviceManager.PreferredBackBufferWidth = Engine.GraphicsDevice.DisplayMode.Width;
                            Engine.GraphicsDeviceManager.PreferredBackBufferHeight = Engine.GraphicsDevice.DisplayMode.Height;
                            Engine.GraphicsDeviceManager.ApplyChanges();

                            // Both reconnect screens are built here because Update and Draw may
                            // use them from the main menu onward.
                            fReconnect = new Reconnect();
                            fReconnectStorage = new ReconnectStorage();

                            //switch state
                            fState = States.Splash;
                            fSplash = new Splash("Backgrounds/Blacklist");

                            Engine.InputManager.MouseSprite.Visible = false;
                            
                            break;
                        }
                        case States.Splash:
                        {
                            // Counts frames at the 60 fps target set in the constructor.
                            fTimer++;

                            if (fTimer == 300) //5 seconds
                            {
                                //switch state
                                fState = States.Start;
                                fStart = new Start();

                                //background
                                fBackgroundAudio = new Audio("Background", true);
                                fBackgroundAudio.Play();
                            }
                            break;
                        }
                        case States.Start:
                        {
                            int lSelection = fStart.Update(aGameTime);

                            // Reaching the main menu requests a settings load, so the next Update
                            // enters the storage branch and asks for a device.
                            if (lSelection == 0) //Success
                            {
                                //switch state
                                fState = States.MainMenu;
                                fMainMenu = new MainMenu();

                                fLoad = true;

                                Engine.InputManager.MouseSprite.Visible = true;
                            }
                            break;
                        }
                        case States.MainMenu:
                        {
                            int lSelection = fMainMenu.Update(aGameTime);

                            // Selections 0 to 4 map to menu entries. Any other value keeps the
                            // menu up.
                            switch (lSelection)
                            {
                                case 0: //Arcade
                                {
                                    fMode = Modes.Arcade;
                                    fState = States.Mission;
                                    fSelectMission = new SelectMission(fMode);
                                    break;
                                }
                                case 1: //Advanced
                                {
                                    fMode = Modes.Advanced;
                                    fState = States.Mission;
                                    fSelectMission = new SelectMission(fMode);
                                    break;
                                }
                                case 2: //Options
                                {
                                    fState = States.Options;
                                    fOptionMenu = new OptionMenu();
                                    break;
                                }
                                case 3: //Help
                                {
                                    fState = States.Help;
                                    fHelp = new Help();
                                    break;
                                }
                                case 4: //Exit
                                {
                                    fState = States.Exit;
                                    Exit();
                                    break;
                                }
                            }
                            break;
                        }
                        case States.Mission:
                        {
                            int lSelection = fSelectMission.Update(aGameTime);
                            string lValue;

                            // The selection screens report 1 for OK and 2 for Cancel; any other
                            // value stays on the screen.
                            switch (lSelection)
                            {
                                case 0: //Not Used
                                {
                                    break;
                                }
                                case 1: //OK
                                {
                                    lValue = fSelectMission.GetSelectedValue(0);
                                    // The selected text must start with a two-digit mission
                                    // number, so "05" becomes index 4.
                                    int lRawMission = int.Parse(lValue.Substring(0, 2));
                                    fMission = lRawMission - 1;

                                    if (fMode == Modes.Arcade)
                                        Engine.Settings.ArcadeMission = fMission;
                                    else
                                        Engine.Settings.AdvancedMission = fMission;

                                    // Saving here keeps the chosen mission even if the difficulty
                                    // step is later cancelled.
                                    fState = States.Difficulty;
                                    fSelectDifficulty = new SelectDifficulty(fMode);
                                    fSave = true;
                                    break;
                                }
                                case 2: //Cancel
                                {
                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    break;
                                }
                            }
                            break;
                        }
                        case States.Difficulty:
                        {
                            int lSelection = fSelectDifficulty.Update(aGameTime);
                            string lValue;

                            switch (lSelection)
                            {
                                case 0: //Not Used
                                {
                                    break;
                                }
                                case 1: //OK
                                {
                                    lValue = fSelectDifficulty.GetSelectedValue(0);
                                    // The selected text starts with a four-digit year: 1942 gives
                                    // difficulty 0, and 1959 gives 17, where Enemy's Modifier
                                    // reaches 1.0.
                                    int lYear = int.Parse(lValue.Substring(0, 4));
                                    fDifficulty = lYear - 1942;

                                    if (fMode == Modes.Arcade)
                                        Engine.Settings.ArcadeDifficulty = fDifficulty;
                                    else
                                        Engine.Settings.AdvancedDifficulty = fDifficulty;

                                    Engine.InputManager.MouseSprite.Visible = false;
                                    fState = States.LoadingGame;
                                    // This splash is drawn while LoadingGame is pending, including
                                    // any frames spent on the save requested here.
                                    fSplash = new Splash("Backgrounds/Loading");
                                    fSave = true;
                                    break;
                                }
                                case 2: //Cancel
                                {
                                    fState = States.Mission;
                                    fSelectMission = new SelectMission(fMode);
                                    break;
                                }
                            }
                            break;
                        }
                        case States.LoadingGame:
                        {
                            // Advanced mode builds an AdvancedPlay and uses it through the Play
                            // type. Start is called once before the first Play.Update.
                            if (fMode == Modes.Arcade)
                            {
                                fState = States.Arcade;
                                fPlay = new Play(fMission, fDifficulty);
                            }
                            else if (fMode == Modes.Advanced)
                            {
                                fState = States.Advanced;
                                fPlay = new AdvancedPlay(fMission, fDifficulty);
                            }
                            
                            fPlay.Start();
                            break;
                        }
                        case States.Arcade:
                        case States.Advanced:
                        {
                            // Every outcome keeps only a better high score for the current mission
                            // before changing state.
                            switch (fPlay.Update(aGameTime))
                            {
                                case Play.Selection.QUIT: //Quit
                                {
                                    // Quitting returns to the menu without requesting a save, so a
                                    // new high score stays in memory until a later save.
                                    if (fMode == Modes.Arcade)
                                    {
                                        if (fPlay.HighScore > Engine.Settings.ArcadeHighScores[fMission])
                                            Engine.Settings.ArcadeHighScores[fMission] = fPlay.HighScore;
                                    }
                                    else
                                    {
                                        if (fPlay.HighScore > Engine.Settings.AdvancedHighScores[fMission])
                                            Engine.Settings.AdvancedHighScores[fMission] = fPlay.HighScore;
                                    }

                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    Engine.InputManager.MouseSprite.Visible = true;

                                    break;
                                }
                                case Play.Selection.QUIT2: //Complete
                                {
                                    if (fMode == Modes.Arcade)
                                    {
                                        // Completion marks the mission done and, outside trial
                                        // mode, advances fMission. It then unlocks that mission if
                                        // it was locked, stores mission and difficulty, and saves.
                                        Engine.Settings.ArcadeLevels[fMission] = Settings.Levels.Complete;

                                        if (fPlay.HighScore > Engine.Settings.ArcadeHighScores[fMission])
                                            Engine.Settings.ArcadeHighScores[fMission] = fPlay.HighScore;

                                        // ArcadeMission equals fMission after mission selection or
                                        // an earlier completion. Completing mission 16 moves to
                                        // 17, and completing 17 stays on 17. In trial mode
                                        // fMission does not move, so the unlock check below sees
                                        // the mission just completed and changes nothing.
                                        if (!Engine.TrialMode && Engine.Settings.ArcadeMission < 17)
                                            fMission++;

                                        if (Engine.Settings.ArcadeLevels[fMission] == Settings.Levels.Locked)
                                            Engine.Settings.ArcadeLevels[fMission] = Settings.Levels.Unlocked;

                                        Engine.Settings.ArcadeMission = fMission;
                                        Engine.Settings.ArcadeDifficulty = fDifficulty;
                                    }
                                    else
                                    {
                                        // Same steps as the arcade branch, applied to the Advanced
                                        // arrays and fields.
                                        Engine.Settings.AdvancedLevels[fMission] = Settings.Levels.Complete;

                                        if (fPlay.HighScore > Engine.Settings.AdvancedHighScores[fMission])
                                            Engine.Settings.AdvancedHighScores[fMission] = fPlay.HighScore;

                                        if (!Engine.TrialMode && Engine.Settings.AdvancedMission < 17)
                                            fMission++;

                                        if (Engine.Settings.AdvancedLevels[fMission] == Settings.Levels.Locked)
                                            Engine.Settings.AdvancedLevels[fMission] = Settings.Levels.Unlocked;

                                        Engine.Settings.AdvancedMission = fMission;
                                        Engine.Settings.AdvancedDifficulty = fDifficulty;
                                    }

                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    fSave = true;

                                    Engine.InputManager.MouseSprite.Visible = true;

                                    break;
                                }
                                case Play.Selection.REPLAY: //Replay
                                {
                                    // Replay records the score and rebuilds the same mission and
                                    // difficulty through LoadingGame, without requesting a save.
                                    if (fMode == Modes.Arcade)
                                    {
                                        if (fPlay.HighScore > Engine.Settings.ArcadeHighScores[fMission])
                                            Engine.Settings.ArcadeHighScores[fMission] = fPlay.HighScore;
                                    }
                                    else
                                    {
                                        if (fPlay.HighScore > Engine.Settings.AdvancedHighScores[fMission])
                                            Engine.Settings.AdvancedHighScores[fMission] = fPlay.HighScore;
                                    }

                                    fState = States.LoadingGame;
                                    fSplash = new Splash("Backgrounds/Loading");
                                    break;
                                }
                                case Play.Selection.CONTINUE: //Next Mission
                                {
                                    //State overrides in proper order
                                    fState = States.MainMenu;

                                    // The state defaults to MainMenu and switches to LoadingGame
                                    // only when fMission can advance. In trial mode, or after the
                                    // last mission, the game falls back to the menu.
                                    if (fMode == Modes.Arcade)
                                    {
                                        Engine.Settings.ArcadeLevels[fMission] = Settings.Levels.Complete;

                                        if (fPlay.HighScore > Engine.Settings.ArcadeHighScores[fMission])
                                            Engine.Settings.ArcadeHighScores[fMission] = fPlay.HighScore;

                                        if (!Engine.TrialMode && Engine.Settings.ArcadeMission < 17)
                                        {
                                            fState = States.LoadingGame;
                                            fMission++;
                                        }

                                        if (Engine.Settings.ArcadeLevels[fMission] == Settings.Levels.Locked)
                                            Engine.Settings.ArcadeLevels[fMission] = Settings.Levels.Unlocked;

                                        Engine.Settings.ArcadeMission = fMission;
                                        Engine.Settings.ArcadeDifficulty = fDifficulty;
                                    }
                                    else
                                    {
                                        // Same steps as the arcade branch, applied to the Advanced
                                        // arrays and fields.
                                        Engine.Settings.AdvancedLevels[fMission] = Settings.Levels.Complete;

                                        if (fPlay.HighScore > Engine.Settings.AdvancedHighScores[fMission])
                                            Engine.Settings.AdvancedHighScores[fMission] = fPlay.HighScore;

                                        if (!Engine.TrialMode && Engine.Settings.AdvancedMission < 17)
                                        {
                                            fState = States.LoadingGame;
                                            fMission++;
                                        }

                                        if (Engine.Settings.AdvancedLevels[fMission] == Settings.Levels.Locked)
                                            Engine.Settings.AdvancedLevels[fMission] = Settings.Levels.Unlocked;

                                        Engine.Settings.AdvancedMission = fMission;
                                        Engine.Settings.AdvancedDifficulty = fDifficulty;
                                    }

                                    // The state chosen above decides whether to build the menu or
                                    // a loading splash for the next mission.
                                    if (fState == States.MainMenu)
                                    {
                                        fMainMenu = new MainMenu();
                                        Engine.InputManager.MouseSprite.Visible = true;
                                    }
                                    else
                                    {
                                        fSplash = new Splash("Backgrounds/Loading");
                                    }

                                    fSave = true;

                                    break;
                                }
                            }
                            break;
                        }
                        case States.Options:
                        {
                            string lValue;

                            switch (fOptionMenu.Update(aGameTime))
                            {
                                // This menu reports 2 for accept and 3 for cancel, unlike the 1
                                // and 2 used by the selection screens.
                                case 2: //Success
                                {
                                    lValue = fOptionMenu.GetSelectedValue(0);
                                    // Any value other than "SIMPLE" counts as Advanced.
                                    Settings.TargetModes lMode = (lValue == "SIMPLE") ? Settings.TargetModes.Simple : Settings.TargetModes.Advanced;
                                    lValue = fOptionMenu.GetSelectedValue(1);
                                    // The second option is a volume percentage. For example, 75
                                    // becomes 0.75 for both the stored setting and MasterVolume.
                                    int lVolume = int.Parse(lValue);
                                    Engine.Settings.TargetMode = lMode;
                                    Engine.Settings.Volume = lVolume / 100.0f;
                                    SoundEffect.MasterVolume = lVolume / 100.0f;
                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    fSave = true;
                                    break;
                                }
                                case 3: //Cancel
                                {
                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    break;
                                }
                            }
                            break;
                        }
                        case States.Help:
                        {
                            int lSelection = fHelp.Update(aGameTime);

                            switch (lSelection)
                            {
                                // Only a 0 result leaves the help screen.
                                case 0: //Back
                                {
                                    fState = States.MainMenu;
                                    fMainMenu = new MainMenu();
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }

            // Runs after every branch, including the reconnect and storage screens, so registered
            // components such as GamerServicesComponent keep updating.
            base.Update(aGameTime);
        }

        protected override void OnExiting(object aSender, ExitingEventArgs aArgs)
        {
            // The audio thread plays only while Ready, so it leaves the sounds alone once the game
            // is exiting and disposes them.
            Engine.Ready = false;
            base.OnExiting(aSender, aArgs);
        }

        protected override void Draw(GameTime aGameTime)
        {
            Engine.BeginScene();

            // Same gamepad test as in Update, so the reconnect screen covers every state from
            // MainMenu on.
            if (fState >= States.MainMenu && !Engine.InputManager.GamePadConnected)
            {
                fReconnect.Draw(aGameTime);
            }
            else if ((fLoad || fSave) && Engine.StorageDeviceSelected && Engine.StorageDevice != null && !Engine.StorageDevice.IsConnected)
            {
                // Shown only while a load or save is pending and a chosen device is disconnected,
                // matching the branch in Update that runs ReconnectStorage.
                fReconnectStorage.Draw(aGameTime);
            }
            else
            {
                // Loading and Exit draw nothing. Splash and LoadingGame share fSplash, which holds
                // whichever splash was built last.
                switch (fState)
                {
                    case States.Splash:
                    {
                        fSplash.Draw(aGameTime);
                        break;
                    }
                    case States.Start:
                    {
                        fStart.Draw(aGameTime);
                        break;
                    }
                    case States.MainMenu:
                    {
                        fMainMenu.Draw(aGameTime);
                        break;
                    }
                    case States.Mission:
                    {
                        fSelectMission.Draw(aGameTime);
                        break;
                    }
                    case States.Difficulty:
                    {
                        fSelectDifficulty.Draw(aGameTime);
                        break;
                    }
                    case States.LoadingGame:
                    {
                        fSplash.Draw(aGameTime);
                        break;
                    }
                    case States.Arcade:
                    case States.Advanced:
                    {
                        fPlay.Draw(aGameTime);
                        break;
                    }
                    case States.Options:
                    {
                        fOptionMenu.Draw(aGameTime);
                        break;
                    }
                    case States.Help:
                    {
                        fHelp.Draw(aGameTime);
                        break;
                    }
                }

                // LoadContent sets UseMouse to false, so the cursor is drawn only once other code
                // turns it on.
                if (Engine.InputManager.UseMouse)
                {
                    Engine.InputManager.MouseSprite.Draw(aGameTime);
                }
            }

            Engine.EndScene();
            base.Draw(aGameTime);
        }
    }
}
