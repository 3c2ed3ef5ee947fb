/*
 * Each frame, once the base input is ready, reads the lift and tilt axes from the input service
 * and hands each value to the machine's blade component.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The blade joystick of a machine: lift and tilt.
    /// </summary>
    [Serializable]
    public class MachineryBladeInput : VehicleComponentInput<IMachineryBlade>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int liftAxis = RewiredActions.Machinery_BladeLift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tiltAxis = RewiredActions.Machinery_BladeTilt;

        public override void Update()
        {
            // Returning early means no lift or tilt value is passed to the blade this frame.
            if (!IsReady())
            {
                return;
            }
            component.SetLiftInput(inputService.GetAxis(liftAxis));
            component.SetTiltInput(inputService.GetAxis(tiltAxis));
        }
    }
}
