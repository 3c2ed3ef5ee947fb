namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Handle of an event being played by the audio engine (its playing id), used to stop it.
    /// </summary>
    public class PlayingAudioId
    {
        public string EventName { get; private set; }
        public uint PlayingId { get; private set; }

        public PlayingAudioId(string eventName, uint playingId)
        {
            EventName = eventName;
            PlayingId = playingId;
        }
    }
}
