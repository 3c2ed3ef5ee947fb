namespace TellaDor.Services.Audio
{
    /// <summary>
    /// A value inside an audio engine group: a state or a switch of its group, or an auxiliary bus
    /// given by its numeric ids.
    /// </summary>
    public class AudioGroupID
    {
        public string Name { get; private set; }
        public string Group { get; private set; }

        public AudioGroupID(string name) : this(name, string.Empty)
        {
        }

        public AudioGroupID(string name, string group)
        {
            Name = name;
            Group = group;
        }

        public AudioGroupID(uint id, uint groupId) : this(id.ToString(), groupId.ToString())
        {
        }
    }
}
