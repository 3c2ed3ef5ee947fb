using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The low-speed maneuvering of a two-wheeler.
    /// </summary>
    public interface IManeuver
    {
        void SetInput(float input);
        float Input { get; }
        float RawForce { get; }
        Vector3 ResultForce { get; }
    }
}
