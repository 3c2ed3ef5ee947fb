using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A door of a vehicle: where it is, whether it is open and whether it is blocked (a blocked door does not move).
    /// </summary>
    [Serializable]
    public class Door
    {
        [SerializeField] private Transform doorTransform;

        public bool IsOpen { get; private set; }

        public bool IsBlocked { get; private set; }

        public Vector3 Position => doorTransform.position;

        /// <summary>
        /// Opens or closes the door, unless it is blocked; tells whether it moved.
        /// </summary>
        public bool SetOpen(bool isOpen)
        {
            if (IsBlocked || IsOpen == isOpen)
            {
                return false;
            }
            IsOpen = isOpen;
            return true;
        }

        public void SetBlocked(bool isBlocked)
        {
            IsBlocked = isBlocked;
        }
    }
}
