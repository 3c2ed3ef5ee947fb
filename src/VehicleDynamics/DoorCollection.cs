/*
 * Keeps an ordered array of doors where index 0 is the main door and every later index is a
 * secondary door. Every open or close request goes through the private SetOpen. SetOpen refuses to
 * open a door while the vehicle's absolute speed in km/h is above the limit, and raises
 * OnDoorToggled only when a door actually changes state. SetVehicle must run before any call that
 * opens a door, because only opening reads the vehicle base for its speed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The doors of a vehicle: the first is the main door, the others the secondary doors. The driver opens and closes
    /// the main door or all the secondary ones; the doors do not open while the vehicle goes faster than the opening
    /// speed, and a blocked door does not move.
    /// </summary>
    [Serializable]
    public class DoorCollection : IDoorCollection, IVehicleReliant
    {
        private const int MainDoor = 0;

        [SerializeField] private Door[] doors = new Door[0];
        [Tooltip("Speed (km/h) above which the doors do not open")]
        [SerializeField] private float maxOpeningSpeedInKmPerHour = 5f;

        private VehiclePhysics.VehicleBase vehicleBase;

        public event Action<int, Door> OnDoorToggled;

        /// <summary>
        /// Builds a new array on each read, in door order, so changing the returned array does not
        /// change the doors.
        /// </summary>
        public bool[] DoorsState => doors.Select(door => door.IsOpen).ToArray();

        public void SetVehicle(Vehicle vehicle)
        {
            vehicleBase = vehicle.VehicleBase;
        }

        public bool IsOpen(int index)
        {
            return doors[index].IsOpen;
        }

        public bool IsMainDoorOpen()
        {
            // The length check makes an empty collection report the main door as closed instead of
            // throwing.
            return doors.Length > MainDoor && doors[MainDoor].IsOpen;
        }

        public bool IsSecondaryDoorsOpen()
        {
            // Skips the main door; returns false when there are no secondary doors.
            return doors.Skip(MainDoor + 1).Any(door => door.IsOpen);
        }

        public bool AreAllDoorsOpen()
        {
            return doors.All(door => door.IsOpen);
        }

        public void ToggleMainDoor()
        {
            if (doors.Length > MainDoor)
            {
                SetOpen(MainDoor, !doors[MainDoor].IsOpen);
            }
        }

        public void ToggleSecondaryDoors()
        {
            // One target for all secondary doors: if any is open, all are closed, and only when
            // all are closed are they opened; blocked doors or speed may leave some unchanged.
            bool open = !IsSecondaryDoorsOpen();
            for (int i = MainDoor + 1; i < doors.Length; i++)
            {
                SetOpen(i, open);
            }
        }

        public void CloseAll()
        {
            for (int i = 0; i < doors.Length; i++)
            {
                SetOpen(i, false);
            }
        }

        public void Block(int index)
        {
            doors[index].SetBlocked(true);
        }

        public void Unblock(int index)
        {
            doors[index].SetBlocked(false);
        }

        public void GetClosestDoor(Vector3 position, out int index, out Door door)
        {
            // With an empty array the results stay -1 and null. Squared distances keep the same
            // order as true distances, so doors 1 m and 2 m away compare as 1 and 4. The strict
            // less-than keeps the lower index on ties.
            index = -1;
            door = null;
            float closest = float.MaxValue;
            for (int i = 0; i < doors.Length; i++)
            {
                float distance = (doors[i].Position - position).sqrMagnitude;
                if (distance < closest)
                {
                    closest = distance;
                    index = i;
                    door = doors[i];
                }
            }
        }

        private void SetOpen(int index, bool open)
        {
            // Only opening is limited by speed; closing always goes ahead, and Abs makes reversing
            // count the same as moving forward.
            if (open && Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicleBase)) * Utils.MeterPerSecond2KilometerPerHour > maxOpeningSpeedInKmPerHour)
            {
                return;
            }
            // Door.SetOpen returns false when the door is blocked or already in that state, so the
            // event fires only on a real change.
            if (doors[index].SetOpen(open))
            {
                OnDoorToggled?.Invoke(index, doors[index]);
            }
        }
    }
}
