/*
 * Plays looping music through two AudioSources that take turns. The "active" one fades out while
 * the "inactive" one loads the next clip and fades in. Once the fade-in finishes, their roles
 * swap. The next track comes from a fixed cycle: the menu leads to the tutorial or track 1, tracks
 * 1 to 5 loop, and the tutorial returns to the menu. Crash, sink and fall events bend the active
 * source's pitch down to zero. The pitch comes back up unless the game is over. The component
 * listens through AudioEventObserver from Start until it is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core;

namespace sound 
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicSource : MonoBehaviour, IListenToAudio
    {
        private const float minVolume = 0;
        private const float maxVolume = 1;
        /// <summary>
        /// At 0.5 per second, a full fade from 0 to 1 takes about two seconds.
        /// </summary>
        private const float fadeAmountPerSecond = 0.5f;

        /// <summary>
        /// Tracks the clip most recently started by FadeInInactive. It decides the next song in
        /// AdvanceMusic.
        /// </summary>
        private AudioFile currentlyPlayingMusic;
        public AudioSource activeAudioSource;
        public AudioSource inactiveAudioSource;

        public void Start()
        {
            Register();
        }

        public void Register()
        {
            AudioEventObserver.AddListener(this);
        }

        /// <summary>
        /// A destroyed source leaves the static listener list, so later events don't reach it.
        /// </summary>
        public void OnDestroy()
        {
            AudioEventObserver.RemoveListener(this);
        }

        /// <summary>
        /// Each event runs at most one branch. All other event types are ignored.
        /// </summary>
        public void OnAudioEventReceived(AudioEventArgs args)
        {
            if (ShouldAdvanceMusic(args))
            {
                AdvanceMusic(args);
            }
            else if (ShouldDeathJingle(args))
            {
                DoDeathJingle();
            }
            else if (args.AudioEventType == AudioEventType.StartMusic)
            {
                // Fades the menu music in on the inactive source without fading out the active
                // one.
                StartCoroutine(FadeInInactive(AudioFile.Music_Menu));
            }
            else if (args.AudioEventType == AudioEventType.EndMusic)
            {
                StartCoroutine(FadeOutActive());
            }
        }

        private bool ShouldAdvanceMusic(AudioEventArgs args)
        {
            return args.AudioEventType == AudioEventType.AdvanceSong || args.AudioEventType == AudioEventType.PlayTutorialSong;
        }

        private bool ShouldDeathJingle(AudioEventArgs args)
        {
            return args.AudioEventType == AudioEventType.SFXCrash || args.AudioEventType == AudioEventType.SFXSink || args.AudioEventType == AudioEventType.SFXFall;
        }

        private void AdvanceMusic(AudioEventArgs args)
        {
            // A fade is still running if either source is between its end volumes. All coroutines
            // are then stopped and the roles swapped early, which also stops any pitch bend in
            // progress.
            if (inactiveAudioSource.volume > minVolume || activeAudioSource.volume < maxVolume)
            {
                StopAllCoroutines();
                PrepareForNextTransition();
            }

            AudioFile newSong = AudioFile.None;
            if (currentlyPlayingMusic == AudioFile.Music_Menu) 
            {
                if (args.AudioEventType == AudioEventType.PlayTutorialSong)
                {
                    newSong = AudioFile.Music_Tutorial;
                }
                else
                {
                    newSong = AudioFile.Music_1;
                }
            }
            else if (currentlyPlayingMusic == AudioFile.Music_1) { newSong = AudioFile.Music_2; }
            else if (currentlyPlayingMusic == AudioFile.Music_2) { newSong = AudioFile.Music_3; }
            else if (currentlyPlayingMusic == AudioFile.Music_3) { newSong = AudioFile.Music_4; }
            else if (currentlyPlayingMusic == AudioFile.Music_4) { newSong = AudioFile.Music_5; }
            else if (currentlyPlayingMusic == AudioFile.Music_5) { newSong = AudioFile.Music_1; }
            else if (currentlyPlayingMusic == AudioFile.Music_Tutorial) { newSong = AudioFile.Music_Menu; }
            else { throw new System.ArgumentException(string.Format("Unexpected music to AdvanceMusic. Currently playing {0}", currentlyPlayingMusic.ToString())); }
            
            CrossFadeToMusic(newSong);
        }

        private void CrossFadeToMusic(AudioFile audioFile)
        {
            // Both fades run side by side, one rising while the other falls.
            StartCoroutine(FadeOutActive());
            StartCoroutine(FadeInInactive(audioFile));
        }

        private IEnumerator FadeOutActive()
        {
            while (activeAudioSource.volume > minVolume)
            {
                activeAudioSource.volume -= fadeAmountPerSecond * Time.deltaTime;
                yield return null;
            }
            // The last step can go below zero, so the volume is clamped.
            activeAudioSource.volume = minVolume;
        }

        private IEnumerator FadeInInactive(AudioFile audioFile)
        {
            inactiveAudioSource.clip = AudioLoader.Get(audioFile);
            // The new clip starts at the old one's playback time, keeping the crossfade in step.
            inactiveAudioSource.time = activeAudioSource.time;
            inactiveAudioSource.volume = minVolume;
            inactiveAudioSource.Play();
            inactiveAudioSource.loop = true;
            inactiveAudioSource.pitch = 1;
            currentlyPlayingMusic = audioFile;

            while (inactiveAudioSource.volume < maxVolume)
            {
                inactiveAudioSource.volume += fadeAmountPerSecond * Time.deltaTime;
                yield return null;
            }
            inactiveAudioSource.volume = maxVolume;
            // The faded-in source becomes the active one, and the one that faded out is paused and
            // becomes inactive.
            PrepareForNextTransition();
        }

        private void PrepareForNextTransition()
        {
            // This pauses whichever source is active at that moment, even one that was stopped
            // partway through a fade.
            activeAudioSource.Pause();
            AudioSource tempActiveAudioSource = activeAudioSource;
            activeAudioSource = inactiveAudioSource;
            inactiveAudioSource = tempActiveAudioSource;
        }

        private void DoDeathJingle()
        {
            StartCoroutine(DoWub());
        }

        /// <summary>
        /// The pitch drops at about 0.67 per second, so 1 falls to 0 in about 1.5 s. It rises at
        /// about 0.83 per second, so it returns to 1 in about 1.2 s.
        /// </summary>
        private IEnumerator DoWub()
        {
            float pitchChangePerSecondDown = 2.5f / 3.75f;
            float pitchChangePerSecondUp = 2.5f / 3f;
            while (activeAudioSource.pitch > 0)
            {
                activeAudioSource.pitch -= pitchChangePerSecondDown * Time.deltaTime;
                yield return null;
            }
            activeAudioSource.pitch = 0f;

            // On game over the music stays at pitch 0.
            if (Game.IsGameOver())
            {
                yield break;
            }

            while (activeAudioSource.pitch < 1)
            {
                activeAudioSource.pitch += pitchChangePerSecondUp * Time.deltaTime;
                yield return null;
            }
            activeAudioSource.pitch = 1;
        }
    }
}
