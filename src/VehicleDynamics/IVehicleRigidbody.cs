using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The rigidbody of a vehicle: mass, speed, forces and collisions.
    /// </summary>
    public interface IVehicleRigidbody
    {
        event Action<CollisionData> OnVehicleCollision;
        event Action<Collider> OnVehicleRawCollision;
        event Action<Collider> OnVehicleTrigger;

        float Mass { get; }

        Vector3 IntertiaTensor { get; }

        Quaternion InertiaTensorRotation { get; }

        float SpeedInMeterPerSecond();

        float SpeedInKilometersPerHour();

        void AddRelativeForce(Vector3 forceVector);
    }
}
