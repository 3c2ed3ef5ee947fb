using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics
{
    /// <summary>
    /// The motor vehicle of the remote peer as the network shows it: its physics transform, its graphic vehicle and the
    /// breakdowns it has.
    /// </summary>
    public class RemoteVehicleHelper : IRemoteVehicleHelper
    {
        private readonly Transform physicsTransform;
        private readonly List<Id> breakdowns;

        public GameObject GraphicVehicle { get; private set; }

        public RemoteVehicleHelper(Transform physicsTransform, GameObject graphicVehicle, List<Id> breakdowns)
        {
            this.physicsTransform = physicsTransform;
            this.breakdowns = breakdowns;
            GraphicVehicle = graphicVehicle;
        }

        public T GetComponentInGraphicVehicle<T>()
        {
            return GraphicVehicle.GetComponentInChildren<T>(true);
        }
    }
}
