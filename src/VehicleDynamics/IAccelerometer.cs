using UnityEngine;
using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The accelerometer of a vehicle.
    /// </summary>
    public interface IAccelerometer
    {
        Vector3 Acceleration { get; }
        float CollisionAccelerationAverage { get; }
        event Action<float> OnHighAcceleration;
    }
}
