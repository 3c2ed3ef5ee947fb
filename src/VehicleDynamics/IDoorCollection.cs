using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The doors of a vehicle: the main door (the first) and the secondary ones. OnDoorToggled tells the index and the
    /// door that opened or closed.
    /// </summary>
    public interface IDoorCollection
    {
        event Action<int, Door> OnDoorToggled;

        bool[] DoorsState { get; }

        bool IsOpen(int index);
        bool IsMainDoorOpen();
        bool IsSecondaryDoorsOpen();
        bool AreAllDoorsOpen();
        void CloseAll();
        void ToggleMainDoor();
        void ToggleSecondaryDoors();
        void Block(int index);
        void Unblock(int index);
        void GetClosestDoor(Vector3 position, out int index, out Door door);
    }
}
