namespace VehicleDynamics
{
    using UnityEngine;

    /// <summary>
    /// The vehicle of the remote peer, as the network shows it.
    /// </summary>
    public interface IRemoteVehicleHelper
    {
        GameObject GraphicVehicle { get; }

        T GetComponentInGraphicVehicle<T>();
    }
}
