/*
 * Base for breakdowns that need the vehicle's physics controller. Setup casts the vehicle to
 * MotorVehicle and its VehicleBase to VPVehicleController, so any other type throws
 * InvalidCastException.
 */
using TellaDor.Vehicles;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    public abstract class VPVehicleControllerBreakdown : Breakdown
    {
        protected VPVehicleController vehicleController;
        protected VehicleBase vehicleBase;

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            vehicleBase = ((MotorVehicle) vehicle).VehicleBase;
            vehicleController = (VPVehicleController) vehicleBase;
        }
    }
}
