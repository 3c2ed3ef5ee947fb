using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The brake pedal and the handbrake of a VPP vehicle: their axes to the Brake and Handbrake inputs of the bus.
    /// </summary>
    [Serializable]
    public class BrakesInput : VehicleDynamicsProBasicInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeAxis = RewiredActions.Vehicle_Brake;

        [ActionIdProperty(typeof(RewiredActions))]
        public int handbrakeAxis = RewiredActions.Vehicle_Handbrake;

        public override void FixedUpdate()
        {
            SetBrake();
        }

        public override void Update()
        {
            SetHandbrake();
        }

        protected virtual void SetBrake()
        {
            SetAxisValue(brakeAxis, InputData.Brake);
        }

        protected virtual void SetHandbrake()
        {
            SetAxisValue(handbrakeAxis, InputData.Handbrake);
        }
    }
}
