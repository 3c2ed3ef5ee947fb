namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Passengers split in a common and a handicapped section, each with its own stop requests.
    /// </summary>
    public interface IPassengersWithHandicapped : IPassengers
    {
        bool AnyStopRequest();
    }
}
