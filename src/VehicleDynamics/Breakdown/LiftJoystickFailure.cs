/*
 * Blocks the gearbox and side-locks the lifter while broken, and releases both on repair, using
 * components looked up in Setup.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LiftJoystickFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IGearbox _gearbox;
        private ILifter _lifter;

        public override Id Id => Id.LiftJoystickFailure;
        public override string Locution => "";

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _gearbox = vehicle.GetInteriorComponent<IGearbox>();
            _lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        public override void Break()
        {
            // Both locks are set together before base.Break, and Repair clears them in the same
            // order, so a repair always releases both.
            _gearbox.SetBlocked(true);
            _lifter.SetSideLocked(true);
            base.Break();
        }

        public override void Repair()
        {
            _gearbox.SetBlocked(false);
            _lifter.SetSideLocked(false);
            base.Repair();
        }
    }
}
