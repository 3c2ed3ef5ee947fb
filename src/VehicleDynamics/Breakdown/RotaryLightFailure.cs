/*
 * Disables only the rotary light while broken and re-enables it on repair, using the injected
 * lights controller.
 */
using System;
using Zenject;
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class RotaryLightFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        [Inject]
        private IVehicleLightsController _lightsController;

        public override Id Id => Id.RotaryLightFailure;
        public override string Locution => "";

        public override void Break()
        {
            // Unlike LightsFailure there is no readiness or null check here, so the controller has
            // to be injected before Break or Repair runs.
            _lightsController.SetLightEnabled(VehicleLightsController.LightID.Rotary, false);
            base.Break();
        }

        public override void Repair()
        {
            _lightsController.SetLightEnabled(VehicleLightsController.LightID.Rotary, true);
            base.Repair();
        }
    }
}
