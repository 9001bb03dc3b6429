// Test helper: runs the real Game on its own thread under the headless display and lets a test
// step it a number of frames at a time; between steps the game thread waits, so the test reads
// and sets the game's state while nothing moves.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Heavy_Payload.Tests
{
    public sealed class GameRun : IDisposable
    {
        /// <summary>
        /// MonoGame takes the first thread that uses it for its UI thread, so every game of the
        /// test run runs on this one.
        /// </summary>
        private static readonly BlockingCollection<Action> fGames = StartGameThread();
        private readonly SemaphoreSlim fDone = new SemaphoreSlim(0);
        private static readonly List<Game> fEndedGames = new List<Game>();
        private readonly SemaphoreSlim fPaused = new SemaphoreSlim(0);
        private readonly SemaphoreSlim fGo = new SemaphoreSlim(0);
        private int fFrames;
        private int fCount;
        private bool fExit;
        private bool fEnded;
        private Exception fError;
        private Action fAction;
        private bool fOwnStorage;

        public Game Game { get; private set; }
        public string Storage { get; }

        /// <summary>
        /// Starts the game with an empty storage folder and stops at its first frame.
        /// </summary>
        public GameRun() : this(Path.Combine(Path.GetTempPath(), "heavy-payload-tests", Guid.NewGuid().ToString("N")))
        {
            fOwnStorage = true;
        }

        /// <summary>
        /// Starts the game with its storage under aStorage and stops at its first frame.
        /// </summary>
        public GameRun(string aStorage)
        {
            // Each game starts as in a new process: Engine's shared state back to its first
            // values, no storage device chosen, trial mode on.
            Engine.Ready = false;
            Engine.Settings = null;
            Engine.Camera = new Camera();
            Engine.TrialMode = true;
            Engine.StorageDeviceSelected = false;
            Engine.StorageDevice = null;
            Guide.IsTrialMode = true;
            foreach (SoundEffectInstance[] lSlots in AudioPool.Values)
            {
                for (int i = 0; i < lSlots.Length; i++)
                {
                    lSlots[i]?.Stop();
                    lSlots[i] = null;
                }
            }
            VirtualGamePad.Move(Vector2.Zero, Vector2.Zero);
            Storage = aStorage;
            Directory.CreateDirectory(Storage);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Storage);
            fGames.Add(Run);
            fPaused.Wait();
            Check();
        }

        private void Run()
        {
            try
            {
                Game = new Game();
                Game.IsFixedTimeStep = false;
                Game.Components.Add(new Driver(this));
                Game.Run();
            }
            catch (Exception e)
            {
                fError = e;
            }
            // The game is not disposed, nor left to the finalizers: its sounds stay in Audio's
            // shared pool and its spawner thread may still load content, and SDL's window and GL
            // context must not be torn down from another thread.
            fEnded = true;
            fEndedGames.Add(Game);
            fPaused.Release();
            fDone.Release();
        }

        private static BlockingCollection<Action> StartGameThread()
        {
            BlockingCollection<Action> lGames = new BlockingCollection<Action>();
            Thread lThread = new Thread(() =>
            {
                foreach (Action lGame in lGames.GetConsumingEnumerable())
                    lGame();
            });
            lThread.IsBackground = true;
            lThread.Start();
            return lGames;
        }

        private sealed class Driver : GameComponent
        {
            private readonly GameRun fRun;

            public Driver(GameRun aRun) : base(aRun.Game)
            {
                fRun = aRun;
            }

            public override void Update(GameTime aGameTime)
            {
                // Drawing on the software renderer is slow: one frame in 60 is drawn.
                if (++fRun.fCount % 60 != 0)
                    Game.SuppressDraw();
                if (--fRun.fFrames > 0)
                    return;
                while (true)
                {
                    fRun.fPaused.Release();
                    fRun.fGo.Wait();
                    if (fRun.fAction == null)
                        break;
                    try
                    {
                        fRun.fAction();
                    }
                    catch (Exception e)
                    {
                        fRun.fError = e;
                    }
                    fRun.fAction = null;
                }
                if (fRun.fExit)
                    Game.Exit();
            }
        }

        private void Check()
        {
            if (fError != null)
                throw new Exception("the game failed", fError);
        }

        public bool Ended => fEnded;

        /// <summary>
        /// Lets the game run aFrames updates.
        /// </summary>
        public void Frames(int aFrames)
        {
            Assert.False(fEnded, "the game has ended");
            fFrames = aFrames;
            fGo.Release();
            fPaused.Wait();
            Check();
        }

        /// <summary>
        /// Runs aAction on the game's thread between frames: what loads content must, since
        /// MonoGame makes textures on that thread only.
        /// </summary>
        public void Do(Action aAction)
        {
            fAction = aAction;
            fGo.Release();
            fPaused.Wait();
            Check();
        }

        /// <summary>
        /// Runs frames until aCondition holds, at most aMaxFrames; returns whether it held.
        /// </summary>
        public bool Until(Func<bool> aCondition, int aMaxFrames)
        {
            for (int i = 0; i < aMaxFrames && !fEnded; i++)
            {
                if (aCondition())
                    return true;
                Frames(1);
            }
            return aCondition();
        }

        /// <summary>
        /// Audio's shared pool of sound instances, by sound name.
        /// </summary>
        public static Dictionary<string, SoundEffectInstance[]> AudioPool =>
            (Dictionary<string, SoundEffectInstance[]>)FindField(typeof(Audio), "soundEffectInstances").GetValue(null);

        public Game.States State => Get<Game.States>(Game, "fState");

        public Play Play => Get<Play>(Game, "fPlay");

        public Player Player => Get<Player>(Play, "fPlayer");

        /// <summary>
        /// Presses and releases buttons of the stand-in pad; menus act on the release.
        /// </summary>
        public void Press(Buttons aButtons)
        {
            VirtualGamePad.Press(aButtons);
            Frames(3);
            VirtualGamePad.Release(aButtons);
            Frames(3);
        }

        /// <summary>
        /// From the splash to the main menu: START on the stand-in pad, then the settings load.
        /// </summary>
        public void ToMainMenu()
        {
            Assert.True(Until(() => State == Game.States.Start, 310));
            VirtualGamePad.Press(Buttons.Start);
            Assert.True(Until(() => State == Game.States.MainMenu, 10));
            VirtualGamePad.Release(Buttons.Start);
            Assert.True(Until(() => !Get<bool>(Game, "fLoad"), 10));
            Frames(3);
        }

        /// <summary>
        /// From the main menu into the first mission of a mode, at the saved difficulty.
        /// </summary>
        public void StartMission(Game.Modes aMode)
        {
            if (aMode == Game.Modes.Advanced)
                Press(Buttons.DPadDown);
            Press(Buttons.A);
            Assert.Equal(Game.States.Mission, State);
            Press(Buttons.A);
            Assert.Equal(Game.States.Difficulty, State);
            Press(Buttons.A);
            Assert.True(Until(() => State == Game.States.Arcade || State == Game.States.Advanced, 10));
            Frames(1);
        }

        /// <summary>
        /// Flies the bomber to the mission's target and drops a salvo that lands on it.
        /// </summary>
        public Enemy BombTarget()
        {
            Enemy lTarget = Get<List<Enemy>>(Play, "fEnemies").Find(e => e is Target);
            Do(() =>
            {
                // Bombs land 150 units up the view from where they drop.
                Vector2 lDrop = lTarget.Sprite.Position + Vector2.Transform(new Vector2(0.0f, 150.0f), Matrix.CreateRotationZ(Engine.Camera.Rotation));
                Engine.Camera.Position = lDrop;
                Player.Plane.Position = lDrop;
                Player.Plane.Velocity = Vector2.Zero;
            });
            VirtualGamePad.Press(Buttons.LeftTrigger);
            Frames(40);
            VirtualGamePad.Release(Buttons.LeftTrigger);
            Assert.True(Until(() => lTarget.Health <= 0, 120));
            return lTarget;
        }

        /// <summary>
        /// Points the mouse at a spot on the screen; an absolute move alone does not reach SDL
        /// under Xvfb, a relative one after it does.
        /// </summary>
        public void Mouse(int aX, int aY)
        {
            Xdotool("mousemove " + (aX - 1) + " " + (aY - 1));
            Xdotool("mousemove_relative 1 1");
            Frames(2);
        }

        /// <summary>
        /// Holds a key (an xdotool key name) down for a few frames on the game's window.
        /// </summary>
        public void Key(string aKey, int aFrames = 3)
        {
            Xdotool("keydown " + aKey);
            Frames(aFrames);
            Xdotool("keyup " + aKey);
            Frames(2);
        }

        public static void Xdotool(string aArguments)
        {
            using (Process lProcess = Process.Start("xdotool", aArguments))
                lProcess.WaitForExit();
            Thread.Sleep(30);
        }

        /// <summary>
        /// Reads a field of an object by name, however deep in its class tree it is declared.
        /// </summary>
        public static T Get<T>(object aObject, string aField)
        {
            return (T)FindField(aObject.GetType(), aField).GetValue(aObject);
        }

        private static FieldInfo FindField(Type aType, string aField)
        {
            for (Type lType = aType; lType != null; lType = lType.BaseType)
            {
                FieldInfo lInfo = lType.GetField(aField, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (lInfo != null)
                    return lInfo;
            }
            throw new MissingFieldException(aType.Name, aField);
        }

        public void Dispose()
        {
            VirtualGamePad.Release(Buttons.A | Buttons.B | Buttons.Y | Buttons.Start | Buttons.LeftTrigger | Buttons.RightTrigger);
            if (!fEnded)
            {
                // A test that unplugged the pad leaves it plugged in for the next.
                Do(VirtualGamePad.Attach);
                fExit = true;
                fGo.Release();
            }
            fDone.Wait();
            if (fOwnStorage)
                Directory.Delete(Storage, true);
        }
    }
}
