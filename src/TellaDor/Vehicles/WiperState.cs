namespace TellaDor.Vehicles
{
    /// <summary>
    /// Movement of a wiper: stopped, going forward or coming back.
    /// </summary>
    public enum WiperState
    {
        STOP,
        FORWARD,
        REVERSE
    }
}
