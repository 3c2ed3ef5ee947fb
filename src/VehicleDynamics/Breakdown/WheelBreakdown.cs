/*
 * Base for breakdowns that act on a single wheel. Setup caches the vehicle's VehicleBase and wheel
 * states. The helpers translate axle and side into a wheel index, then read or write that wheel's
 * radius and tire friction through the VehicleBase.
 */
using TellaDor.Vehicles;
using VehicleDynamics.Components;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    public abstract class WheelBreakdown : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IWheels wheels;
        protected VehicleBase vehicleBase;

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            vehicleBase = ((Vehicle) vehicle).VehicleBase;
            wheels = vehicle.GetInteriorComponent<IWheels>();
        }

        protected VPWheelCollider GetWheel()
        {
            var i = GetWheelIndex(0, WheelPosition.Default);
            // The wheel state at that index must be a VehicleDynamicWheelState, otherwise the cast
            // throws.
            var wheel = (VehicleDynamicWheelState) wheels.WheelStates()[i];
            return wheel.wheelCol;
        }

        protected int GetWheelIndex(int axle, WheelPosition side)
        {
            return vehicleBase.GetWheelIndex(axle,
                WheelPositionExtension.Translate2VehicleBaseWheelPos(side));
        }

        protected float GetWheelRadius(int wheelIndex)
        {
            return vehicleBase.GetWheelRadius(wheelIndex);
        }

        protected TireFriction GetTireFriction()
        {
            var ftcomponent = vehicleBase.GetComponent<FrontRearTires>();
            // A FrontRearTires component takes priority and its front tires are returned.
            // Otherwise the controller's single tireFriction is used, and an unrecognised
            // controller yields null.
            if (ftcomponent != null) return ftcomponent.frontTires;
            if (vehicleBase is VPVehicleController c) return c.tireFriction;
            if (vehicleBase is VPTwoWheelController m) return m.tireFriction;
            return null;
        }

        protected void SetWheelRadius(int wheelIndex, float newRadius)
        {
            vehicleBase.SetWheelRadius(wheelIndex, newRadius);
        }

        protected void SetWheelTireFriction(int wheelIndex, TireFriction newTyreFriction)
        {
            vehicleBase.SetWheelTireFriction(wheelIndex, newTyreFriction);
        }
    }
}
