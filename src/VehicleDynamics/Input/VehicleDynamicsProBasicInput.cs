/*
 * Ties BaseInput to the VehiclePhysics vehicle base: binding a vehicle switches off its standard
 * input components, and this component is enabled only once that base is known.
 */
using VehiclePhysics;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class VehicleDynamicsProBasicInput : BaseInput
    {
        VehicleBase vehicleController;

        protected override void InternalInit(IVehicle vehicle)
        {
            // Needs the concrete Vehicle type; any other IVehicle makes this cast throw.
            vehicleController = ((Vehicle)vehicle).VehicleBase;
            vehicleController.GetComponentsInChildren<VehiclePhysics.VPStandardInput>(true).ToList().ForEach(input =>
            {
                input.enabled = false;
            });
        }

        protected override void DetermineEnabled()
        {
            // When run from BaseInput.Init no vehicle is bound yet, so the component starts
            // disabled and Unity skips its Update and FixedUpdate until SetUserVehicle.
            enabled = ObjectUtil.IsNotNull(vehicleController);
        }
    }
}
