namespace TellaDor.Services.Replay
{
    /// <summary>
    /// The top of a replay file: its version, the session header and the exercise
    /// </summary>
    public struct ReplayTopInformation
    {
        public ReplayVersion version;
        public SessionInfo header;
        public ReplayExercise exercise;
    }
}
