/*
 * Forwards the forklift's four lever axes (lift, tilt, side shift and forward shift) and the tines
 * lights button to the fork component each frame once it is ready.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The fork levers of a forklift: lift, tilt, side shift and forward shift, and the switch of the tines lights.
    /// </summary>
    [Serializable]
    public class ForkInput : VehicleComponentInput<IFork>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int liftAxis = RewiredActions.LogSim_Lift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tiltAxis = RewiredActions.LogSim_Tilt;

        [ActionIdProperty(typeof(RewiredActions))]
        public int sideShiftAxis = RewiredActions.LogSim_SideShift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int forwardShiftAxis = RewiredActions.LogSim_ForwardShift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tinesPointsButton = RewiredActions.LogSim_TinesPoints;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            // All setters run every frame, so a released lever sends its rest value instead of the
            // component keeping the previous input.
            component.SetLiftInput(inputService.GetAxis(liftAxis));
            component.SetTiltInput(inputService.GetAxis(tiltAxis));
            component.SetSideShifter(inputService.GetAxis(sideShiftAxis));
            component.SetForwardShifter(inputService.GetAxis(forwardShiftAxis));
            // Uses IsButton rather than the IsButtonDown used for toggles elsewhere, and passes
            // the result every frame, so the component gets false again as soon as the button is
            // not reported as pressed.
            component.SetTinesPoint(IsButton(tinesPointsButton));
        }
    }
}
