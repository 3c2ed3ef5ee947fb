/*
 * Shared logic for motorcycle brake failures: subclasses pick which brake torque to read and
 * write. This class scales that torque by brakeEffectiveness while broken and restores the saved
 * value on repair.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    public abstract class MotorcycleBrakeFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        [SerializeField, Range(0f, 1f)]
        private float brakeEffectiveness;

        private float brakeNormalValue;
        protected VPTwoWheelController motorcycle;

        protected abstract float GetBrakeValue();
        protected abstract void SetBrakeTorque(float newValue);

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            motorcycle = (VPTwoWheelController) vehicle.VehicleBase;
        }

        public override void Break()
        {
            // Without this guard a second Break would save the already reduced torque, for example
            // 1000 times 0.3 = 300, and Repair would then restore only 300.
            if (isBrokenDown) return;
            brakeNormalValue = GetBrakeValue();
            SetBrakeTorque(brakeNormalValue * brakeEffectiveness);
            base.Break();
        }

        public override void Repair()
        {
            if (!isBrokenDown) return;
            SetBrakeTorque(brakeNormalValue);
            base.Repair();
        }
    }
}
