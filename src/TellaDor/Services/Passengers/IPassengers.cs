using System.Collections.Generic;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// A group of passengers (the passengers of a bus, of a bus stop) that passengers can be transferred to.
    /// </summary>
    public interface IPassengers : IEnumerable<IPassenger>
    {
        PlaceManager GetPlaceManager(PassengerType type);

        /// <summary>
        /// Takes in a passenger transferred from another group.
        /// </summary>
        void Receive(IPassenger p);
    }
}
