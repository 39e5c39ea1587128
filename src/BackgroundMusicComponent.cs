/*
 * Crossfades background music through one shared XACT audio category. StartMusic records a track
 * and starts a fade-out. Each Update moves the volume by 0.025 toward its target. When the
 * fade-out reaches zero, the category is stopped and the chosen cue plays while the volume climbs
 * back to MaxVolume. All state is static, so any caller can drive it, but the constructor must run
 * first because it creates the engine, banks and category that Update and StartNewMusic use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    public class BackgroundMusicComponent : GameComponent
    {
        /// <summary>
        /// Fade direction; Static means no track change is pending and the volume only drifts
        /// toward MaxVolume.
        /// </summary>
        public enum MusicState
        {
            Rising,
            Falling,
            Static
        }
        public static WaveBank waveBank;
        public static SoundBank soundBank;
        public static AudioEngine audioEngine;
        public static AudioCategory audioCategory;
        /// <summary>
        /// Current level sent to the category on each Update; it is clamped to 0..1 after every
        /// step.
        /// </summary>
        public static float Volume = 0.25f;
        /// <summary>
        /// Target level that a fade-in stops at; LoadContent replaces it with the options
        /// percentage.
        /// </summary>
        public static float MaxVolume = 0.25f;
        public static MusicState musicState = MusicState.Static;
        /// <summary>
        /// Track index that StartNewMusic reads once a fade-out ends; only 1 and 2 map to cues.
        /// </summary>
        public static int NextTrack = 0;
        public BackgroundMusicComponent(Game game)
            : base(game)
        {
           
            audioEngine = new AudioEngine("Content\\Sound.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Sound Bank.xsb");
            audioCategory = audioEngine.GetCategory("Music");
            audioCategory.SetVolume(0.25f);
            Volume = 0.25f;
        
        }
        private static bool HasLoaded = false;
        /// <summary>
        /// Reads the music option once: Options[12] is a percentage, so 40 becomes a MaxVolume of
        /// 0.4. If Options is still null, HasLoaded stays false and a later call tries again.
        /// </summary>
        public static void LoadContent()
        {
            if (!HasLoaded)
            {
                if (ScreenManager.Options != null)
                {
                    MaxVolume = (float)(ScreenManager.Options[12] * 0.01);
                    HasLoaded = true;
                }
                else
                {
                    HasLoaded = false;
                    return;
                }
            }
        }
        public static void StartMusic(int index)
        {
            NextTrack = index;
            musicState = MusicState.Falling;
        }
        /// <summary>
        /// Has effect only when no fade is running, and even then a Static Update steps Volume back
        /// toward MaxVolume by 0.025 per call.
        /// </summary>
        public static void SetDestVolume(float vol)
        {
            if (musicState == MusicState.Static)
            {
                Volume = vol;
            }

        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            switch (musicState)
            {
                case MusicState.Falling:
                    // At 0.025 per Update, a fade-out from 0.25 reaches zero after ten updates.
                    Volume -= 0.025f;
                    if (Volume <= 0)
                    {

                        Volume = 0;
                        musicState = MusicState.Static;
                        StartNewMusic();
                    }
                    break;
                case MusicState.Rising:
                    Volume += 0.025f;
                    if (Volume >= MaxVolume)
                    {
                        Volume = MaxVolume;
                        
                        musicState = MusicState.Static;
                    }
                    break;
                case MusicState.Static:
                    if (Volume < MaxVolume)
                    {
                        Volume += 0.025f;
                    }

                    if (Volume > MaxVolume)
                    {
                        Volume -= 0.025f;
                    }
                    break;
            }
            if (Volume < 0)
            {
                Volume = 0;
            }
            if (Volume > 1)
            {
                Volume = 1;
            }
            audioCategory.SetVolume(Volume);
        }


        /// <summary>
        /// Sets Rising before stopping the category, so the following updates fade the new cue in
        /// from zero; an index with no cue leaves silence while the volume still rises.
        /// </summary>
        void StartNewMusic()
        {
            musicState = MusicState.Rising;
            audioCategory.Stop(AudioStopOptions.Immediate);
           string cuename = GetCueFromIndex(NextTrack);
            if (cuename != "")
            {
                soundBank.PlayCue(cuename);
            }
            
        }
        /// <summary>
        /// Maps 1 to BGM1 and 2 to BGM2; any other index yields an empty string, which
        /// StartNewMusic skips.
        /// </summary>
        string GetCueFromIndex(int id)
        {
            string c = "";

            switch (id)
            {
                case 1:
                    {
                        c = "BGM1";
                    }
                    break;
                case 2:
                    {
                        c = "BGM2";
                    }
                    break;
            }
            return c;
        }
    }
}
