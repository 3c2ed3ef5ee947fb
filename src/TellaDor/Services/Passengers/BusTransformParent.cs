using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The bus is the user vehicle: its passenger sections go under the transform of its physics vehicle.
    /// </summary>
    public class BusTransformParent : IBusTransformParent
    {
        [Inject] private IVehicleService vehicleService;

        public Transform Root
        {
            get { return vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>().Transform; }
        }
    }
}
