using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The transform of the physics of a vehicle.
    /// </summary>
    public interface IVehicleTransform
    {
        Transform Transform { get; }

        Vector3 Position { get; }

        Quaternion Rotation { get; }

        Vector3 Forward { get; }

        Vector3 Up { get; }

        Vector3 LocalToWorld(Vector3 local);
    }
}
