using System.Collections.Generic;
using TellaDor.Services;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service that prepares the factories of the user vehicle of the exercise:
    /// the motor vehicle and its trailers, in order.
    /// </summary>
    public interface IVehicleFactoryService : ISceneService
    {
        /// <summary>
        /// Database info of the user vehicle of the exercise.
        /// </summary>
        VehicleDatabase.UserVehicleHelper UserVehicleStaticInfo { get; }

        VehicleFactory MotorVehicleFactory { get; }

        /// <summary>
        /// Factories of the trailers, from the one hitched to the motor vehicle to the last one.
        /// </summary>
        List<TrailerFactory> TrailerFactories { get; }
    }
}
