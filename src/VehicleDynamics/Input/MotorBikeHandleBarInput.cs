using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The handlebar of a motorbike: its axis to the Steer input of the bus.
    /// </summary>
    [Serializable]
    public class MotorBikeHandleBarInput : VehicleDynamicsProBasicInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int handleBarAxis = RewiredActions.Vehicle_Wheel;

        public override void FixedUpdate()
        {
            SetAxisValue(handleBarAxis, InputData.Steer);
        }
    }
}
