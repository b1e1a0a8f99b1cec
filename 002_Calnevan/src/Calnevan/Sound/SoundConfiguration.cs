using UnityEngine;
using Calnevan.Core;

namespace Calnevan.Sound
{
    /// <summary>
    /// The player's music and sound-effect switches, kept in PlayerPrefs and on by default. Every
    /// sound effect plays through NGUITools, so the effects switch sets its volume; the music switch
    /// reaches the running scene's background music at once.
    /// </summary>
    public class SoundConfiguration
    {
        private const string TAG_MUSIC_ENABLED = "music_enabled";

        private const string TAG_SOUND_EFFECT_ENABLED = "sound_effect_enabled";

        /// <summary>
        /// Reads the stored switches and applies the sound-effect one.
        /// </summary>
        public static void Initialize()
        {
            ApplySoundEffect(IsSoundEffectEnabled);
        }

        public static bool IsMusicEnabled
        {
            get
            {
                return PlayerPrefs.GetInt(TAG_MUSIC_ENABLED, 1) == 1;
            }

            set
            {
                PlayerPrefs.SetInt(TAG_MUSIC_ENABLED, value ? 1 : 0);
                PlayerPrefs.Save();

                SceneDirector director = Object.FindObjectOfType(typeof(SceneDirector)) as SceneDirector;
                if (director != null)
                {
                    director.PlayBackgroundMusic();
                }
            }
        }

        public static bool IsSoundEffectEnabled
        {
            get
            {
                return PlayerPrefs.GetInt(TAG_SOUND_EFFECT_ENABLED, 1) == 1;
            }

            set
            {
                PlayerPrefs.SetInt(TAG_SOUND_EFFECT_ENABLED, value ? 1 : 0);
                PlayerPrefs.Save();
                ApplySoundEffect(value);
            }
        }

        private static void ApplySoundEffect(bool enabled)
        {
            NGUITools.soundVolume = enabled ? 1f : 0f;
        }
    }
}
