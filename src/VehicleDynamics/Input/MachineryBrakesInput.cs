using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The brakes of a machine: the brake pedal, and a parking brake that its button switches on and off.
    /// </summary>
    [Serializable]
    public class MachineryBrakesInput : BrakesInput
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int parkingBrakeButton = RewiredActions.Vehicle_HandbrakeParking;

        private bool isParkingBrakeOn;

        protected override void SetHandbrake()
        {
            if (IsButtonDown(parkingBrakeButton))
            {
                isParkingBrakeOn = !isParkingBrakeOn;
            }
            SetValue(InputData.Handbrake, isParkingBrakeOn ? Utils.Float2ODBII(1f, 10000) : 0);
        }
    }
}
