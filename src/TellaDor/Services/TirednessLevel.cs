namespace TellaDor.Services
{
    /// <summary>
    /// Tiredness simulated on the driver's view, in increasing order (TIREDNESS_LEVEL)
    /// </summary>
    public enum TirednessLevel
    {
        NONE = 0,
        MEDIUM = 1,
        HIGH = 2,
    }
}
