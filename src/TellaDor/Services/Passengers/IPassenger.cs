using System;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// A passenger that walks between places (boards, unboards): its kind, its animation, the place it has reserved.
    /// </summary>
    public interface IPassenger
    {
        PassengerType Type { get; }

        PassengerAnimationController AnimationController { get; }

        /// <summary>
        /// When the passenger reaches the place it was walking to.
        /// </summary>
        event Action<IPassenger> OnPlaceReached;

        void ReservePlace(Place place);

        void ReleasePlace();

        void SetPositionAndRotation(Vector3 position, Quaternion rotation);

        void DisableCollisions();

        /// <summary>
        /// Leaves its place, walks out through the door of graphManager and goes to a free place of placeManager.
        /// </summary>
        void Unboard(PathFinding.GraphManager graphManager, PlaceManager placeManager);

        /// <summary>
        /// Stops walking and stands at the place it was walking to.
        /// </summary>
        void ForceArrive();
    }
}
