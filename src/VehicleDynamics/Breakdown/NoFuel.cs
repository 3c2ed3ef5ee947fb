/*
 * Empties the fuel tank while broken and, on repair, puts back the fill rate the tank had just
 * before emptying.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class NoFuel : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IFuelTank fuelTank;
        private float fillRateBackUp;

        public override Id Id => Id.NoFuel;
        public override string Locution => "Locution_0057";

        public override void Setup(IUserVehicle userVehicle)
        {	
			base.Setup(userVehicle);

            fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
            fillRateBackUp = fuelTank.FillRate;
        }

        public override void Break()
        {
            // Re-read at each Break because the rate can change after Setup; Repair restores this
            // latest value.
            fillRateBackUp = fuelTank.FillRate;
            fuelTank.SetEmpty();
            base.Break();
        }

        public override void Repair()
        {
            fuelTank.SetFillRate(fillRateBackUp);
            base.Repair();
        }
    }
}
