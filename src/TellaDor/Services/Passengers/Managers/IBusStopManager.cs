using System;

namespace TellaDor.Services.Passengers.Managers
{
    /// <summary>
    /// Follows the bus stops that the bus perceives: the one selected as the next stop, when the bus is near it,
    /// and the boarding requests of its passengers.
    /// </summary>
    public interface IBusStopManager
    {
        event Action<BusStopPassengersDescriptor> OnBusStopSelected;
        event Action<BusStopPassengersDescriptor> OnBusStopNearby;

        BusStopPassengersDescriptor GetNextBusStop();

        void BoardPassengersRequest(PassengerType passengerType);

        bool IsUploadRequested(PassengerType type);

        void ReleaseAllRequests();
    }
}
