using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The 3D model of a passenger (loaded from the bundles by the PassengerFactory) and its kind.
    /// </summary>
    public class PassengerDescriptor : MonoBehaviour
    {
        public PassengerType _passengerType;
    }
}
