namespace sound
{
    /// <summary>
    /// Implemented by objects that take part in audio events.
    /// </summary>
    public interface IListenToAudio
    {
        void Register();

        // Audio event handler.  Implement as you wish.
        void OnAudioEventReceived(AudioEventArgs args);
    }
}
