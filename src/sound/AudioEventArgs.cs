/*
 * Event arguments that carry the single audio event type raised through AudioEventObserver.
 */
using System;

namespace sound
{
    public class AudioEventArgs : EventArgs
    {
        public AudioEventArgs(AudioEventType type)
        {
            this.AudioEventType = type;
        }

        public AudioEventType AudioEventType { get; private set; }
    }

}
