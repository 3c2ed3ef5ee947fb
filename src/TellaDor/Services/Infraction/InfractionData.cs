namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// An infraction of the exercise, as the server lists them in the exercise info (EXERCISE_INFRACTIONS/INFRACTION)
    /// </summary>
    public class InfractionData
    {
    }
}
