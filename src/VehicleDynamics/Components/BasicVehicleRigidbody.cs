/*
 * Implements IVehicleRigidbody with no physics behind it. Speeds are always zero and forces are
 * ignored. Mass and inertia keep their default values because nothing assigns them.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Components
{
    public class BasicVehicleRigidbody : IVehicleRigidbody
    {
        public float Mass { get; }
        public Quaternion InertiaTensorRotation { get; }
        public Vector3 IntertiaTensor { get; }

        public float SpeedInMeterPerSecond()
        {
            return 0;
        }

        public float SpeedInKilometersPerHour()
        {
            return 0;
        }

        public void AddRelativeForce(Vector3 forceVector)
        {
            //Ignore this
        }

        /// <summary>
        /// These events are declared but never raised by this class.
        /// </summary>
        public event Action<CollisionData> OnVehicleCollision;
        public event Action<Collider> OnVehicleRawCollision;
        public event Action<Collider> OnVehicleTrigger;
    }
}
