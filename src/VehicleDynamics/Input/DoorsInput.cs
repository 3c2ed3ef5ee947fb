/*
 * Turns the two door buttons into toggles on the vehicle's door collection once it is ready. Both
 * buttons are checked each frame, so both sets of doors can change at once.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The door buttons: one opens or closes the main door, the other the secondary doors.
    /// </summary>
    [Serializable]
    public class DoorsInput : VehicleComponentInput<IDoorCollection>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int mainDoorButton = RewiredActions.Special_Systems_MainDoor;

        [ActionIdProperty(typeof(RewiredActions))]
        public int secondaryDoorsButton = RewiredActions.Special_Systems_SecondaryDoors;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }

            if (IsButtonDown(mainDoorButton))
            {
                component.ToggleMainDoor();
            }
            if (IsButtonDown(secondaryDoorsButton))
            {
                ToggleSecondaryDoors();
            }
        }

        /// <summary>
        /// Virtual so a subclass can add work around the toggle: DoorsWithRampInput calls this
        /// first, then reads the new door state to extend or retract its ramp.
        /// </summary>
        protected virtual void ToggleSecondaryDoors()
        {
            component.ToggleSecondaryDoors();
        }
    }
}
