/*
 * Each frame, once the base input is ready, reads the ripper's lift and tilt axes from the input
 * service and hands each value to the ripper component.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The ripper joystick of a machine: lift and tilt.
    /// </summary>
    [Serializable]
    public class RipperInput : VehicleComponentInput<IRipper>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int liftAxis = RewiredActions.Machinery_RipperLift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tiltAxis = RewiredActions.Machinery_RipperTilt;

        public override void Update()
        {
            // Returning early skips both setters for this frame.
            if (!IsReady())
            {
                return;
            }
            component.SetLiftInput(inputService.GetAxis(liftAxis));
            component.SetTiltInput(inputService.GetAxis(tiltAxis));
        }
    }
}
