/*
 * Thin wrappers around NGUITools.PlaySound that return null for a null clip instead of playing it;
 * the one-argument form uses a fixed volume of 0.5.
 */
using UnityEngine;

namespace Calnevan.HitTower.Engine
{
    public class SoundManager
    {
        public static AudioSource PlaySound(AudioClip sound)
        {
            if (sound == null)
            {
                return null;
            }
            return NGUITools.PlaySound(sound, 0.5f);
        }

        public static AudioSource PlaySound(AudioClip sound, float volume)
        {
            if (sound == null)
            {
                return null;
            }

            return NGUITools.PlaySound(sound, volume);
        }
    }
}
