using System;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The physics of a vehicle, reached through its interior components (engine, gearbox, wheels ...).
    /// </summary>
    public interface IVehicle
    {
        VehicleBase VehicleBase { get; }

        float MaxSpeedInKilometersPerHour();

        #region Interior components

        /// <summary>
        /// Gets the interior component of that type, or null if the vehicle has none (or is not ready).
        /// </summary>
        T GetInteriorComponent<T>() where T : class;

        bool HasInteriorComponent<T>() where T : class;

        bool TryGetInteriorComponent<T>(out T component) where T : class;

        #endregion

        #region Deprecated

        [Obsolete("Use GetInteriorComponent<IVehicleTransform>()")]
        IVehicleTransform VehicleTransform { get; }

        [Obsolete("Use GetInteriorComponent<IVehicleRigidbody>()")]
        IVehicleRigidbody VehicleRigidbody { get; }

        [Obsolete("Use GetInteriorComponent<IVehicleSizeQuery>()")]
        IVehicleSizeQuery VehicleSizeQuery { get; }

        [Obsolete("Use GetInteriorComponent<IWheels>()")]
        IWheels Wheels { get; }

        #endregion
    }
}
