using System;
using Rewired;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The clutch pedal of a VPP vehicle: its axis to the Clutch input of the bus.
    /// </summary>
    [Serializable]
    public class ClutchInput : VehicleDynamicsProBasicInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int clutchAxis = RewiredActions.Vehicle_Clutch;

        public override void FixedUpdate()
        {
            SetAxisValue(clutchAxis, InputData.Clutch);
        }
    }
}
