/*
 * Declares the empty-battery breakdown. Setup runs base.Setup and then looks up the vehicle's fuel
 * tank, while Break and Repair only run the base breakdown logic.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class EmptyBatteryFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IFuelTank _fuelTank;

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
        }

        public override void Break() { base.Break();  }

        public override void Repair() { base.Repair(); }

        public override Id Id => Id.EmptyBatteryFailure;
        public override string Locution => "Locution_1982";
    }
}
