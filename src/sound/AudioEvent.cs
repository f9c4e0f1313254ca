/*
 * Declares the handler signature for audio events and the event kinds, where music control events
 * come before sound-effect and jingle events.
 */
using UnityEngine;

namespace sound
{
    public delegate void AudioEventHandler(object sender, AudioEventArgs args);

    public enum AudioEventType
    {
        // Specific audio events
        AdvanceSong = 0,
        PlayTutorialSong,
        EndMusic,
        StartMusic,
        SFXJump,
        SFXZip,
        SFXWallSlide,
        SFXCrash,
        SFXSink,
        SFXWater,
        SFXFall,
        SFXStar,
        SFXScore,
        JingleFloorEnd,
        JingleGenerator,
        JingleGameOver
    }
}
