using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The brakes of a motorcycle: the front brake lever to the Brake input of the bus and the rear brake pedal to its
    /// Handbrake input, as the VPP two-wheel controller reads them.
    /// </summary>
    [Serializable]
    public class MotorcycleBrakesInput : BrakesInput
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int frontBrakeAxis = RewiredActions.Motorcycle_FrontBrake;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rearBrakeAxis = RewiredActions.Motorcycle_RearBrake;

        protected override void SetBrake()
        {
            SetAxisValue(frontBrakeAxis, InputData.Brake);
        }

        protected override void SetHandbrake()
        {
            SetAxisValue(rearBrakeAxis, InputData.Handbrake);
        }
    }
}
