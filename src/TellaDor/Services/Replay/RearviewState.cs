namespace TellaDor.Services.Replay
{
    /// <summary>
    /// State of the rearviews as the rearviews player reads it; the values are those that ReplayRearviewsRecorder writes
    /// (ReplayRearviewsCommon.RearviewActions).
    /// </summary>
    public enum RearviewState : short
    {
        RightActive = ReplayRearviewsCommon.RearviewActions.RightOn,
        RightInactive = ReplayRearviewsCommon.RearviewActions.RightOff,
        LeftActive = ReplayRearviewsCommon.RearviewActions.LeftOn,
        LeftInactive = ReplayRearviewsCommon.RearviewActions.LeftOff
    }
}
