using System;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Passengers split in a common and a handicapped section, each with its own stop requests; some of a section's
    /// passengers are transferred to other passengers (from the bus to a bus stop, or the other way).
    /// </summary>
    public interface IPassengersWithHandicapped : IPassengers
    {
        event Action<PassengerType> OnTransferStart;
        event Action<PassengerType> OnTransferCompleted;

        bool AnyStopRequest();

        void RequestStop(PassengerType type);

        bool IsStopRequested(PassengerType type);

        void ClearRequest(PassengerType type);

        /// <summary>
        /// How many passengers of that kind are to be transferred at the stop (none without a stop request).
        /// </summary>
        int CountToBeTransferred(PassengerType type);

        void TransferTo(IPassengers otherPassengers, PassengerType type, int count);
    }
}
