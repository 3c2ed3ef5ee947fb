namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// The passengers waiting at the bus stops: set up on the stops found in the scene, told which stop is the next
    /// one and when the bus is near a stop, with the stop requests of each kind of passenger.
    /// </summary>
    public interface IBusStopPassengersManager
    {
        void Init(BusStopPassengersDescriptor[] busStops);

        void SelectBusStop(BusStopPassengersDescriptor busStop);

        void ForgetBusStop();

        void Near(BusStopPassengersDescriptor busStop);

        void RequestStop(PassengerType type);

        bool IsStopRequested(PassengerType type);

        void ClearRequest(PassengerType type);
    }
}
