namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Format version of a replay file, written first in the file
    /// </summary>
    public enum ReplayVersion
    {
        v0 = 0,
    }
}
