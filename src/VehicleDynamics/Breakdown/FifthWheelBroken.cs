/*
 * Disengages the fifth wheel while broken and re-engages it on repair, through the vehicle's
 * IFifthWheel component.
 */
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class FifthWheelBroken : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IFifthWheel fifthWheel;
        
        public override Id Id => Id.FifthWheelBroken;

        public override string Locution => "Locution_0053";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            // Vehicles that are not a MotorVehicle get the breakdown disabled, though the
            // fifth-wheel lookup below still runs.
            if (!(vehicle is MotorVehicle))
                enabled = false;

            fifthWheel = vehicle.GetInteriorComponent<IFifthWheel>();
        }

        public override void Break()
        {
            fifthWheel.SetState(false);
            base.Break();
        }

        public override void Repair()
        {
            fifthWheel.SetState(true);
            base.Repair();
        }
    }
}
