using UnityEngine;
using System;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// The wipers of a vehicle.
    /// </summary>
    public interface IVehicleWiperManager
    {
        int GetWiperStatus();
        event Action<Animator> OnPlayWiper;
        event Action OnStopWiper;
    }
}
