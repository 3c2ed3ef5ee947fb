using UnityEngine;
using Perception;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// A vehicle of the user (the motor vehicle or one of its trailers): its dynamics, its 3D model and the
    /// components that its prefab and its behaviours carry.
    /// </summary>
    public interface IUserVehicle
    {
        /// <summary>
        /// Database id of the vehicle.
        /// </summary>
        int Id { get; }

        bool IsReady { get; }

        /// <summary>
        /// The physics vehicle.
        /// </summary>
        IVehicle Dynamics { get; }

        /// <summary>
        /// The graphic model of the vehicle.
        /// </summary>
        GameObject Model3D { get; }

        IVehiclePerceptionController PerceptionController { get; }

        IBreakdownController BreakdownController { get; }

        /// <summary>
        /// Makes the transform a child of the vehicle, so it moves with it.
        /// </summary>
        void AddChild(Transform child);

        T GetComponentInVehicle<T>() where T : class;

        T[] GetComponentsInVehicle<T>() where T : class;
    }
}
