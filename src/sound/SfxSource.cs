/*
 * Plays sound effects and jingles for audio events, using every AudioSource on the object, taken
 * in turn. Events are chosen by whether their enum name contains "SFX" or "Jingle". An event is
 * skipped while an audible source is already playing the same clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace sound
{
    [RequireComponent(typeof(AudioSource))]
    public class SfxSource : MonoBehaviour, IListenToAudio
    {
        /// <summary>
        /// Empty until Start fills it. An event arriving before then would make Dequeue throw.
        /// </summary>
        private Queue<AudioSource> audioSources = new Queue<AudioSource>();

        public void Start()
        {
            Register();
            // Holds every AudioSource on the object, including the one required by the attribute.
            audioSources = new Queue<AudioSource>(gameObject.GetComponents<AudioSource>());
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

        public void OnAudioEventReceived(AudioEventArgs args)
        {
            // Events are chosen by name only, so a new event type needs "SFX" or "Jingle" in its
            // name to be played here.
            if (!args.AudioEventType.ToString().Contains("SFX") && 
                !args.AudioEventType.ToString().Contains("Jingle"))
            {
                return;
            }

            // A muted or silent source still playing the clip doesn't count, so the clip can start
            // again.
            if (IsSfxAlreadyPlaying(args))
            {
                return;
            }

            AudioSource source = GetAvailableAudioSource();
            source.mute = false;
            source.volume = 1;
            // ToAudioFile maps the event to the clip index used by AudioLoader.
            source.clip = AudioLoader.Get(args.AudioEventType.ToAudioFile());
            source.Play();
        }

        private bool IsSfxAlreadyPlaying(AudioEventArgs args)
        {
            foreach (AudioSource source in audioSources)
            {
                if (source.isPlaying && !source.mute && source.volume > 0)
                {
                    AudioClip otherClip = AudioLoader.Get(args.AudioEventType.ToAudioFile());
                    if (source.clip == otherClip)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private AudioSource GetAvailableAudioSource()
        {
            // Round robin: the front source goes to the back and is reused whether or not it is
            // still playing, so with three sources the fourth effect cuts off the first.
            AudioSource source = audioSources.Dequeue();
            audioSources.Enqueue(source);
            return source;
        }
    }
}
