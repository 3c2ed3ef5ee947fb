using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service that creates the traffic vehicles.
    /// </summary>
    public interface ITrafficVehicleFactoryService : ISceneService
    {
        /// <summary>
        /// Creates a traffic vehicle of the given kind and hands it to the callback once created.
        /// </summary>
        void Create(TrafficVehicleInfo.Id id, Action<GameObject> onCreated);
    }
}
