namespace TellaDor.Services
{
    /// <summary>
    /// Alcohol level simulated on the driver's view, in increasing order (BREATHALYZER_LEVEL)
    /// </summary>
    public enum BreathalyzerLevel
    {
        NONE = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3,
    }
}
