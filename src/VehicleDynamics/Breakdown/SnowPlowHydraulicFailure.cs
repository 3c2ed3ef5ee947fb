/*
 * Flags a snow plow hydraulic failure on the vehicle's ISnowPlow component while broken and clears
 * the flag on repair.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SnowPlowHydraulicFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        private ISnowPlow snowPlowController;

        public override Id Id => Id.SnowPlowHydraulicFailure;
        public override string Locution => "Locution_0887";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            snowPlowController = vehicle.GetInteriorComponent<ISnowPlow>();
        }

        public override void Break()
        {
            // The component flag changes before base.Break and base.Repair, so it is already set
            // or cleared when the base state changes.
            snowPlowController.SetHydraulicFailure(true);
            base.Break();
        }

        public override void Repair()
        {
            snowPlowController.SetHydraulicFailure(false);
            base.Repair();
        }
    }
}
