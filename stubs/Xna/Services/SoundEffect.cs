// Stand-in for XNA Framework 3.1: SoundEffect and SoundEffectInstance (silent; settings keep what is set).
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public sealed class SoundEffect : IDisposable
    {
        bool isDisposed;

        /// <summary>The silent placeholder made by ContentManager.Load&lt;SoundEffect&gt;.</summary>
        internal SoundEffect()
        {
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public bool Play()
        {
            return true;
        }

        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }

    /// <summary>A silent instance: playing until stopped.</summary>
    public sealed class SoundEffectInstance : IDisposable
    {
        SoundState state = SoundState.Stopped;
        bool isDisposed;

        internal SoundEffectInstance()
        {
            Volume = 1f;
        }

        public bool IsLooped { get; set; }
        public float Volume { get; set; }
        public float Pitch { get; set; }
        public float Pan { get; set; }

        public SoundState State
        {
            get { return state; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public void Play()
        {
            state = SoundState.Playing;
        }

        public void Pause()
        {
            if (state == SoundState.Playing)
                state = SoundState.Paused;
        }

        public void Resume()
        {
            if (state == SoundState.Paused)
                state = SoundState.Playing;
        }

        public void Stop()
        {
            state = SoundState.Stopped;
        }

        public void Stop(bool immediate)
        {
            state = SoundState.Stopped;
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
