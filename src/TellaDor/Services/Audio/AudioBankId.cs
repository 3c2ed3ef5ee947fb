namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Name of a sound bank of the audio engine.
    /// </summary>
    public class AudioBankId
    {
        public string Name { get; private set; }

        public AudioBankId(string name)
        {
            Name = name;
        }
    }
}
