namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Whether a recorder can write frames (NotReady while it waits for its default data).
    /// </summary>
    public enum RecordStatus
    {
        NotReady,
        Ready
    }
}
