namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// The passengers waiting at the bus stops: set up on the stops found in the scene, told which stop is the next
    /// one and when the bus is near a stop; the stop requests are those of the passengers waiting at the next stop.
    /// </summary>
    public interface IBusStopPassengersManager : IPassengersWithHandicapped
    {
        void Init(BusStopPassengersDescriptor[] busStops);

        void SelectBusStop(BusStopPassengersDescriptor busStop);

        void ForgetBusStop();

        void Near(BusStopPassengersDescriptor busStop);
    }
}
