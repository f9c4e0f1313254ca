/*
 * Loads every music, sound effect and jingle clip from Resources once, in the static constructor,
 * into a list. Get turns an AudioFile value into a list index. So the order of the Add calls below
 * must match the integer values of the AudioFile members, or the wrong clip is returned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace sound
{
    public static class AudioLoader
    {
        private static List<AudioClip> audioClips;

        static AudioLoader()
        {
            // Resources.Load returns null for a missing path, so a missing clip becomes a null
            // entry that Get will hand out.
            audioClips = new List<AudioClip>();

            // Index 0 is the menu music, the next five are the main tracks, then the tutorial
            // track, then the effects and jingles.
            audioClips.Add(Resources.Load<AudioClip>("Audio/musMenu"));

            audioClips.Add(Resources.Load<AudioClip>("Audio/musMain1"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/musMain2"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/musMain3"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/musMain4"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/musMain5"));

            audioClips.Add(Resources.Load<AudioClip>("Audio/musTutorial"));

            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxCrash"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxJump"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxZip"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxWater"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxWallSlide"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxFall"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxSink"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxStar"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/sfxScore"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/jingleFloorEnd"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/jingleGenerator"));
            audioClips.Add(Resources.Load<AudioClip>("Audio/jingleGameOver"));
        }

        public static AudioClip Get(AudioFile file)
        {
            // Any value outside the list's range, including any member with no loaded clip, throws
            // ArgumentOutOfRangeException.
            return audioClips[(int)file];
        }
    }

}
