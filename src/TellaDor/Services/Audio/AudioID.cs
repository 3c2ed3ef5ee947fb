namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Name of an audio engine element addressed by name: an event or a game parameter (RTPC).
    /// </summary>
    public class AudioID
    {
        public string Name { get; private set; }

        public AudioID(string name)
        {
            Name = name;
        }
    }
}
