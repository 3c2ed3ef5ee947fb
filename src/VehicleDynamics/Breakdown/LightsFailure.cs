/*
 * Switches off the dipped beam, full beam and front and back work lights while broken, and
 * switches them on again on repair, through the injected lights controller.
 */
using TellaDor.Vehicles;
using Zenject;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LightsFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        [Inject]
        private IVehicleLightsController lightsController;

        public override Id Id => Id.LightsFailure;
        public override string Locution => "Locution_1440";

        public override void Repair()
        {
            // When the controller is missing or not ready the whole repair is skipped, including
            // base.Repair, so the breakdown state stays unchanged and a later call has to retry.
            if (lightsController != null && lightsController.IsReady)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FrontWorkLight, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.BackWorkLight, true);
                base.Repair();
            }
        }

        public override void Break()
        {
            // Uses the same readiness guard as Repair: an unready controller means no lights
            // change and base.Break never runs.
            if (lightsController != null && lightsController.IsReady)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FrontWorkLight, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.BackWorkLight, false);
                base.Break();
            }
        }
    }
}
