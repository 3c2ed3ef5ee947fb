namespace TellaDor.Services
{
    /// <summary>
    /// Static info of an exercise statistic, the one that IStatisticService.GetStaticInfo gives for a statistic header.
    /// </summary>
    public class Statist
    {
    }
}
