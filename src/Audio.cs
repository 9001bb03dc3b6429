/*
 * Plays named sounds through a fixed, shared pool of SoundEffectInstance slots for each sound.
 * Play records volume, pitch and pan on the object and hands a prebuilt delegate to
 * Engine.AudioManager. When that delegate runs, AudioEventHandler_Play takes the first slot that
 * is empty or stopped, creates the instance on first use, and starts it. The pool is static and
 * keyed by name, so every Audio with the same name competes for the same slots, and a sound is
 * dropped when all of its slots are busy.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Heavy_Payload
{
    public delegate void AsyncDelegate();

    /// <summary>
    /// Parameterless callback that Audio passes to Engine.AudioManager instead of playing the sound
    /// directly.
    /// </summary>
    public delegate void AudioDelegate();

    public class Audio
    {
        /// <summary>
        /// The array length for each name caps how many copies of that sound can play at once: up
        /// to 100 overlapping Fire sounds, but only 5 of each UI sound.
        /// </summary>
        protected static Dictionary<string, SoundEffectInstance[]> soundEffectInstances;

        protected string name;
        protected SoundEffect soundEffect;

        /// <summary>
        /// Play sets these, and the handler reads them when it runs rather than at the call. A
        /// second Play queued before the first handler runs makes both handlers use the second
        /// call's values.
        /// </summary>
        protected float volume;
        protected float pitch;
        protected float pan;
        protected bool looped;

        /// <summary>
        /// Built once per object, so every Play, Pause, Resume or Stop queues the same delegate
        /// instance.
        /// </summary>
        protected AudioDelegate playAudioDelegate;
        protected AudioDelegate pauseAudioDelegate;
        protected AudioDelegate resumeAudioDelegate;
        protected AudioDelegate stopAudioDelegate;
        
        /// <summary>
        /// Only the names registered here can be played; their slots start null and are filled on
        /// first use.
        /// </summary>
        static Audio()
        {
            Audio.soundEffectInstances = new Dictionary<string, SoundEffectInstance[]>();
            Audio.soundEffectInstances["Background"] = new SoundEffectInstance[5];
            Audio.soundEffectInstances["Explo1"] = new SoundEffectInstance[20];
            Audio.soundEffectInstances["Explo2"] = new SoundEffectInstance[20];
            Audio.soundEffectInstances["Explo3"] = new SoundEffectInstance[20];
            Audio.soundEffectInstances["Explo4"] = new SoundEffectInstance[20];
            Audio.soundEffectInstances["Fire"] = new SoundEffectInstance[100];
            Audio.soundEffectInstances["UI_Misc08"] = new SoundEffectInstance[5];
            Audio.soundEffectInstances["UI_Misc12"] = new SoundEffectInstance[5];
            Audio.soundEffectInstances["UI_Misc17"] = new SoundEffectInstance[5];
        }

        public Audio(string name)
        {
            this.name = name;
            // ContentManager hands every Audio of a name the same cached SoundEffect, and pooled
            // instances are created from whichever object first fills a slot, so the looped flag
            // comes from that first object.
            this.soundEffect = Engine.ContentManager.Load<SoundEffect>("Sounds/" + name);
            this.looped = false;
            CreateDelegates();
        }

        public Audio(string name, bool looped)
        {
            this.name = name;
            this.soundEffect = Engine.ContentManager.Load<SoundEffect>("Sounds/" + name);
            this.looped = looped;
            CreateDelegates();
        }

        protected void CreateDelegates()
        {
            this.playAudioDelegate = new AudioDelegate(AudioEventHandler_Play);
            this.pauseAudioDelegate = new AudioDelegate(AudioEventHandler_Pause);
            this.resumeAudioDelegate = new AudioDelegate(AudioEventHandler_Resume);
            this.stopAudioDelegate = new AudioDelegate(AudioEventHandler_Stop);
        }

        public void Play()
        {
            Play(1.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// XNA expects volume from 0 to 1 and pitch and pan from -1 to 1. Play() uses full volume,
        /// unchanged pitch and centre pan.
        /// </summary>
        public void Play(float volume, float pitch, float pan)
        {
            this.volume = volume;
            this.pitch = pitch;
            this.pan = pan;
            Engine.AudioManager.Add(this.playAudioDelegate);
        }

        public void Pause()
        {
            Engine.AudioManager.Add(this.pauseAudioDelegate);
        }

        public void Resume()
        {
            Engine.AudioManager.Add(this.resumeAudioDelegate);
        }
        
        public void Stop()
        {
            Engine.AudioManager.Add(this.stopAudioDelegate);
        }

        protected void AudioEventHandler_Play()
        {
            // The Dictionary indexer throws KeyNotFoundException for a name that the static
            // constructor did not register.
            SoundEffectInstance[] instances = Audio.soundEffectInstances[this.name];
            for (int i = 0; i < instances.Length; i++)
            {
                // Scans from slot 0 and takes the first free slot. A stopped instance is reused
                // with the new settings; if no slot is free, the loop ends without playing.
                if ((instances[i] == null) || (instances[i].State == SoundState.Stopped))
                {
                    if (instances[i] == null)
                    {
                        instances[i] = this.soundEffect.CreateInstance();
                        // Looping is fixed when the instance is created and is not changed when
                        // the instance is reused.
                        instances[i].IsLooped = this.looped;
                    }
                    instances[i].Volume = this.volume;
                    instances[i].Pitch = this.pitch;
                    instances[i].Pan = this.pan;
                    instances[i].Play();
                    return;
                }
            }
        }

        protected void AudioEventHandler_Pause()
        {
        }

        protected void AudioEventHandler_Resume()
        {
        }
        
        protected void AudioEventHandler_Stop()
        {
        }

        /// <summary>
        /// The SoundEffect is ContentManager's cached copy, shared with every Audio of the same name
        /// and the pooled instances, so only this object's reference is dropped; ContentManager
        /// releases the sound itself when it unloads.
        /// </summary>
        public void Dispose()
        {
            this.soundEffect = null;
        }
    }
}
