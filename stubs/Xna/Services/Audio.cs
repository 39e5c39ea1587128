// Stand-in for XNA Framework 3.1: the XACT side of Microsoft.Xna.Framework.Audio (AudioEngine,
// AudioCategory, WaveBank, SoundBank, Cue). Nothing is heard and no file is read: the engine, wave
// bank and sound bank accept their paths although no file is there. Categories keep the volume set.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public class AudioEngine : IDisposable
    {
        readonly Dictionary<string, CategoryState> categories = new Dictionary<string, CategoryState>();
        bool isDisposed;

        public AudioEngine(string settingsFile)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>The same category (and volume) for the same name.</summary>
        public AudioCategory GetCategory(string name)
        {
            lock (categories)
            {
                CategoryState state;
                if (!categories.TryGetValue(name, out state))
                {
                    state = new CategoryState(name);
                    categories.Add(name, state);
                }
                return new AudioCategory(state);
            }
        }

        /// <summary>
        /// Empty in this stub, whereas XNA's engine needs this call every frame to do its work.
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    internal sealed class CategoryState
    {
        internal readonly string Name;
        internal float Volume = 1f;
        internal bool IsPaused;

        internal CategoryState(string name)
        {
            Name = name;
        }
    }

    public struct AudioCategory
    {
        readonly CategoryState state;

        internal AudioCategory(CategoryState state)
        {
            this.state = state;
        }

        public string Name
        {
            get { return state.Name; }
        }

        /// <summary>The volume last set (for tests; XNA has no getter).</summary>
        internal float Volume
        {
            get { return state.Volume; }
        }

        public void SetVolume(float volume)
        {
            state.Volume = volume;
        }

        public void Pause()
        {
            state.IsPaused = true;
        }

        public void Resume()
        {
            state.IsPaused = false;
        }

        /// <summary>
        /// Ignores options and touches no cue, unlike XNA, which stops the cues of the category.
        /// </summary>
        public void Stop(AudioStopOptions options)
        {
        }
    }

    public class WaveBank : IDisposable
    {
        bool isDisposed;

        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    public class SoundBank : IDisposable
    {
        bool isDisposed;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>A new prepared cue of that name.</summary>
        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            new Cue(name).Play();
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    /// <summary>A silent cue: playing until stopped.</summary>
    public sealed class Cue : IDisposable
    {
        readonly string name;
        bool isPlaying;
        bool isPaused;
        bool isStopped;
        bool isDisposed;

        internal Cue(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
        public bool IsPrepared { get { return !isPlaying && !isStopped; } }
        public bool IsPlaying { get { return isPlaying; } }
        public bool IsPaused { get { return isPaused; } }
        public bool IsStopped { get { return isStopped; } }
        public bool IsDisposed { get { return isDisposed; } }

        /// <summary>
        /// No check here, so a stopped cue can play again, while XNA throws on a second Play.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            if (isPlaying)
                isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }

        /// <summary>
        /// Ignores options and stops at once, whereas in XNA AsAuthored lets the sound play its
        /// release first.
        /// </summary>
        public void Stop(AudioStopOptions options)
        {
            isPlaying = false;
            isPaused = false;
            isStopped = true;
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
