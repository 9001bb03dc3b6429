/*
 * Holds the game's shared services and screen state in static fields so any code can reach them
 * through Engine's properties. The host must assign GraphicsDevice, GraphicsDeviceManager,
 * SpriteBatch and InputManager through the setters before calling Update or BeginScene, because
 * those methods dereference them without null checks. Each frame, Update refits the scale and
 * camera to the current viewport, polls input and refreshes the trial flag. BeginScene and
 * EndScene then bracket all sprite drawing for that frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System;

namespace Heavy_Payload
{
    internal class Engine
    {
        private static bool fReady = false;
        private static Settings fSettings = null;
        private static ContentManager fContentManager = null;
        private static GraphicsDevice fGraphicsDevice = null;
        private static GraphicsDeviceManager fGraphicsDeviceManager = null;
        private static SpriteBatch fSpriteBatch = null;
        private static InputManager fInputManager = null;
        private static AudioManager fAudioManager = null;
        private static AsyncManager fAsyncManager = null;
        /// <summary>
        /// Virtual resolution the game is laid out in; Update divides the viewport size by it to
        /// get Scale.
        /// </summary>
        private static Vector2 fResolution = new Vector2(640.0f, 480.0f);
        private static Vector2 fScale = new Vector2(1.0f, 1.0f);
        private static Rectangle fTitleSafeArea = new Rectangle(0, 0, 640, 480);
        private static Camera fCamera = new Camera();
        private static Random fRandom = new Random();
        /// <summary>
        /// Starts true and keeps that value until the first Update copies Guide.IsTrialMode into
        /// it.
        /// </summary>
        private static bool fTrialMode = true;
        /// <summary>
        /// Kept separately from fStorageDevice; nothing here keeps the two in step.
        /// </summary>
        private static bool fStorageDeviceSelected = false;
        private static StorageDevice fStorageDevice = null;

        /// <summary>
        /// Empty; setup happens entirely through the property setters.
        /// </summary>
        public static void Initialize()
        {
        }

        public static void Update(GameTime aGameTime)
        {
            Viewport viewport = Engine.fGraphicsDevice.Viewport;
            // Each axis is scaled on its own, so the aspect ratio is not preserved: a 1280x720
            // viewport over 640x480 gives Scale (2.0, 1.5). A zero Resolution component would make
            // that axis infinite.
            Engine.Scale = new Vector2((float)viewport.Width / Engine.Resolution.X, (float)Engine.fGraphicsDevice.Viewport.Height / Engine.Resolution.Y);
            // Centres the camera on the viewport, for example (640, 360) for a 1280x720 viewport,
            // and recomputes it every frame so a viewport change takes effect on the next Update.
            Engine.Camera.Offset = new Vector2((float)Engine.fGraphicsDevice.Viewport.Width / 2.0f, (float)Engine.fGraphicsDevice.Viewport.Height / 2.0f);
            Engine.InputManager.Update(aGameTime);
            // Re-read every frame so a change in Guide.IsTrialMode shows up by the next Update.
            Engine.TrialMode = Guide.IsTrialMode;
        }

        public static void BeginScene()
        {
            // Clears through GraphicsDeviceManager's device rather than fGraphicsDevice, so both
            // must be set.
            Engine.GraphicsDeviceManager.GraphicsDevice.Clear(Color.Black);
            // BackToFront sorts sprites by layer depth, drawing higher depths first. Each
            // BeginScene must be matched by EndScene before the next one, since SpriteBatch
            // rejects a nested Begin.
            Engine.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
        }

        public static void EndScene()
        {
            // Sprites are only submitted to the device here, so nothing drawn since BeginScene
            // appears until this runs.
            Engine.SpriteBatch.End();
        }

        // Getters/Setters (property accessors)
        public static bool Ready {
            get { return Engine.fReady; }
            set { Engine.fReady = value; }
        }

        public static Settings Settings {
            get { return Engine.fSettings; }
            set { Engine.fSettings = value; }
        }

        public static ContentManager ContentManager {
            get { return Engine.fContentManager; }
            set { Engine.fContentManager = value; }
        }

        public static GraphicsDevice GraphicsDevice {
            get { return Engine.fGraphicsDevice; }
            set { Engine.fGraphicsDevice = value; }
        }

        public static GraphicsDeviceManager GraphicsDeviceManager {
            get { return Engine.fGraphicsDeviceManager; }
            set { Engine.fGraphicsDeviceManager = value; }
        }

        public static SpriteBatch SpriteBatch {
            get { return Engine.fSpriteBatch; }
            set { Engine.fSpriteBatch = value; }
        }

        public static InputManager InputManager {
            get { return Engine.fInputManager; }
            set { Engine.fInputManager = value; }
        }

        public static AudioManager AudioManager {
            get { return Engine.fAudioManager; }
            set { Engine.fAudioManager = value; }
        }

        public static AsyncManager AsyncManager {
            get { return Engine.fAsyncManager; }
            set { Engine.fAsyncManager = value; }
        }

        public static Vector2 Resolution {
            get { return Engine.fResolution; }
            set { Engine.fResolution = value; }
        }

        public static Vector2 Scale {
            get { return Engine.fScale; }
            set { Engine.fScale = value; }
        }

        /// <summary>
        /// Update never recomputes this, so it keeps its 640x480 default unless assigned.
        /// </summary>
        public static Rectangle TitleSafeArea {
            get { return Engine.fTitleSafeArea; }
            set { Engine.fTitleSafeArea = value; }
        }

        public static Camera Camera {
            get { return Engine.fCamera; }
            set { Engine.fCamera = value; }
        }

        public static Random Random {
            get { return Engine.fRandom; }
            set { Engine.fRandom = value; }
        }

        public static bool TrialMode {
            get { return Engine.fTrialMode; }
            set { Engine.fTrialMode = value; }
        }

        public static bool StorageDeviceSelected {
            get { return Engine.fStorageDeviceSelected; }
            set { Engine.fStorageDeviceSelected = value; }
        }

        public static StorageDevice StorageDevice {
            get { return Engine.fStorageDevice; }
            set { Engine.fStorageDevice = value; }
        }
    }
}
