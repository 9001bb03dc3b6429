/*
 * Follows the game from launch: the splash screen holds for a fixed number of frames, then the
 * title screen shows its prompt and starts the looping background music. A START press on the stub
 * gamepad moves to the main menu, which records the pad and loads the settings. It also checks
 * that disposing one Audio keeps the shared sound effect loaded.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace Heavy_Payload.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashThenTitleWithMusicThenMainMenuOnStartWithSettingsLoaded()
        {
            using (GameRun lRun = new GameRun())
            {
                Assert.True(lRun.Until(() => lRun.State == Game.States.Splash, 10));
                Splash lSplash = GameRun.Get<Splash>(lRun.Game, "fSplash");
                Assert.Equal("Backgrounds/Blacklist", GameRun.Get<TextureSprite>(lSplash, "fBackground").Texture.Name);
                // The splash is still shown after 299 frames and gives way on the 300th.
                lRun.Frames(299);
                Assert.Equal(Game.States.Splash, lRun.State);
                lRun.Frames(1);
                Assert.Equal(Game.States.Start, lRun.State);

                Start lStart = GameRun.Get<Start>(lRun.Game, "fStart");
                Assert.Equal("Press START to Play", GameRun.Get<List<FontSprite>>(lStart, "fLabels")[0].Text);
                Assert.NotNull(GameRun.Get<Audio>(lRun.Game, "fBackgroundAudio"));
                // The pooled instances for "Background" are polled until the first one exists,
                // loops and is playing.
                SoundEffectInstance[] lMusic = GameRun.AudioPool["Background"];
                Assert.True(lRun.Until(() => lMusic[0] != null && lMusic[0].IsLooped && lMusic[0].State == SoundState.Playing, 600));
                // Letting go of one Audio leaves the sound that the others share intact.
                bool lDisposed = true;
                lRun.Do(() =>
                {
                    // A second Audio for the same sound is created and disposed at once. The sound
                    // loaded through the content manager must stay usable for the music already
                    // playing.
                    new Audio("Background").Dispose();
                    lDisposed = Engine.ContentManager.Load<SoundEffect>("Sounds/Background").IsDisposed;
                });
                Assert.False(lDisposed);

                // The title waits for START on a pad.
                lRun.Frames(10);
                Assert.Equal(Game.States.Start, lRun.State);
                VirtualGamePad.Press(Buttons.Start);
                Assert.True(lRun.Until(() => lRun.State == Game.States.MainMenu, 10));
                // The button is released so that the held START does not carry into later input.
                VirtualGamePad.Release(Buttons.Start);

                // The pad that pressed START becomes player one's input.
                Assert.Equal(PlayerIndex.One, Engine.InputManager.PlayerIndex);
                Assert.True(Engine.InputManager.GamePadConnected);
                // fLoad clears once the settings have been read in.
                Assert.True(lRun.Until(() => !GameRun.Get<bool>(lRun.Game, "fLoad"), 10));
                Assert.NotNull(Engine.Settings);
                // The loaded settings set the master volume to 0.8.
                Assert.Equal(0.8f, SoundEffect.MasterVolume);
            }
        }
    }
}
