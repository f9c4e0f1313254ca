/*
 * Static hub that passes audio events to every registered listener, in the order they were
 * registered. Listeners add themselves once and remove themselves when destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace sound
{
    public static class AudioEventObserver
    {
        private static List<IListenToAudio> registeredListeners = new List<IListenToAudio>();

        public static void AddListener(IListenToAudio listener)
        {
            // Duplicate registrations are ignored, so a listener gets each event once.
            if (!registeredListeners.Contains(listener))
            {
                registeredListeners.Add(listener);
            }
        }

        public static void RemoveListener(IListenToAudio listener)
        {
            registeredListeners.Remove(listener);
        }

        public static void RaiseEvent(AudioEventType type)
        {
            AudioEventArgs args = new AudioEventArgs(type);
            // Listeners must not add or remove listeners while handling an event, because changing
            // a List during a foreach throws.
            foreach (IListenToAudio listener in registeredListeners)
            {
                listener.OnAudioEventReceived(args);
            }
        }
    }
}
