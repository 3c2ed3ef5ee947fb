/*
 * Marks the pickup's transmission broken while the breakdown is active and clears it on repair. It
 * works through the UserVehiclePickup component found on the vehicle in Setup.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class TransmissionBroken : global::VehicleDynamics.Breakdown.Breakdown
    {
        private UserVehiclePickup pickUp;

        public override Id Id => Id.TransmissionBroken;
        public override string Locution => "Locution_1977";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            // Found through GetComponentInVehicle rather than as an interior component, so the
            // concrete pickup type is used.
            pickUp = userVehicle.GetComponentInVehicle<UserVehiclePickup>();
        }

        public override void Repair()
        {
            pickUp.SetBrokenTransmission(false);
            base.Repair();
        }

        public override void Break()
        {
            pickUp.SetBrokenTransmission(true);
            base.Break();
        }
    }
}
