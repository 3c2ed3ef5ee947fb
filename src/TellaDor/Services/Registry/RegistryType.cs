namespace TellaDor.Services.Registry
{
    /// <summary>
    /// The registers where a registrable object can be kept.
    /// </summary>
    public enum RegistryType
    {
        None,
        Replay
    }
}
