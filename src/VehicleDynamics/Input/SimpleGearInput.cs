/*
 * Each frame, once the base input is ready, turns the up or down button into a one-step manual
 * shift on the gearbox component.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The sequential gear lever of a motorcycle: one gear up or down per press.
    /// </summary>
    [Serializable]
    public class SimpleGearInput : VehicleComponentInput<IGearbox>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearShiftUp = RewiredActions.Gearbox_GearShiftUp;

        [ActionIdProperty(typeof(RewiredActions))]
        public int gearShiftDown = RewiredActions.Gearbox_GearShiftDown;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }

            // Because of the else, the upshift wins when both buttons go down in the same frame,
            // so at most one gear step is taken per frame.
            if (IsButtonDown(gearShiftUp))
            {
                component.ShiftManualGear(1);
            }
            else if (IsButtonDown(gearShiftDown))
            {
                component.ShiftManualGear(-1);
            }
        }
    }
}
