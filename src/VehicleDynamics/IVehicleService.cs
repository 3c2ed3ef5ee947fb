namespace VehicleDynamics
{
    using TellaDor.Services;
    using TellaDor.Vehicles;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Scene service that creates the user vehicle (main vehicle and trailers) and gives access to it.
    /// Enumerating it gives the main vehicle and then its trailers.
    /// </summary>
    public interface IVehicleService : ISceneService, IEnumerable<IUserVehicle>
    {
        event Action OnStartSpawn;
        event Action OnCompletedSpawn;
        event Action OnRemoteVehicle;

        /// <summary>
        /// Database info of the user vehicle of the exercise.
        /// </summary>
        VehicleDatabase.UserVehicleHelper StaticInfo { get; }

        /// <summary>
        /// Database info of the vehicle of the remote peer.
        /// </summary>
        VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; }

        IRemoteVehicleHelper RemoteMotorVehicle { get; }

        bool HasTrailers { get; }

        IUserVehicle MainVehicle { get; }

        IUserVehicle[] Trailers { get; }

        /// <summary>
        /// Calls back when every vehicle is ready (at once if they already are).
        /// </summary>
        void SubscribeVehicleReady(Action callback);

        void AddTransformSync(TransformSync sync);

        void RemoveTransformSync(TransformSync sync);
    }
}
