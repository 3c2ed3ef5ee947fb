/*
 * Maps breakdown buttons to the vehicle's breakdown controller. On each Update, once the
 * controller is ready, the button list is handed to SetListValue, whose lambda casts the stored
 * int back to Id and toggles that breakdown. A separate button then repairs all breakdowns. The
 * ids go through the list as ints so the shared InputToValue helper can carry them.
 */
using System;
using System.Collections.Generic;
using Rewired;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The breakdown buttons: each one breaks or repairs a breakdown of the vehicle, and one repairs them all.
    /// </summary>
    [Serializable]
    public class BreakdownInput : VehicleComponentInput<IBreakdownController>
    {
        /// <summary>
        /// Each entry pairs a label, a breakdown Id cast to int and a Rewired action. The field is
        /// public in a Serializable class, so the list is serialized with the input and can be
        /// changed without touching Update.
        /// </summary>
        public List<InputToValue> breakdownButtons = new List<InputToValue>
        {
            new InputToValue("Puncture", (int)Id.Puncture, RewiredActions.Breakdown_Wheel_Puncture),
            new InputToValue("Blowout left tire", (int)Id.BlowoutLeftTire, RewiredActions.Breakdown_Blowout_Left_Tire),
            new InputToValue("Suspension", (int)Id.SuspensionFailure, RewiredActions.Breakdown_Break_Suspension),
            new InputToValue("No fuel", (int)Id.NoFuel, RewiredActions.Breakdown_No_Fuel),
            new InputToValue("Overheating", (int)Id.Overheating, RewiredActions.Breakdown_Overheating),
            new InputToValue("Battery overheating", (int)Id.BatteryOverheating, RewiredActions.Breakdown_Battery_Overheating),
            new InputToValue("Empty battery", (int)Id.EmptyBatteryFailure, RewiredActions.Breakdown_Empty_Battery),
            new InputToValue("Brakes", (int)Id.BrakeFailure, RewiredActions.Breakdown_Break_Brakes),
            new InputToValue("Front brake", (int)Id.FrontBrakeFailure, RewiredActions.Breakdown_Break_FrontBrake),
            new InputToValue("Rear brake", (int)Id.RearBrakeFailure, RewiredActions.Breakdown_Break_RearBrake),
            new InputToValue("Lights", (int)Id.LightsFailure, RewiredActions.Breakdown_Break_Lights),
            new InputToValue("Rotary light", (int)Id.RotaryLightFailure, RewiredActions.Breakdown_Break_RotaryLight),
            new InputToValue("Glass", (int)Id.GlassBroken, RewiredActions.Breakdown_Break_Glass),
            new InputToValue("Mud on glass", (int)Id.DirtyGlass, RewiredActions.Breakdown_MudGlass),
            new InputToValue("Left mirror", (int)Id.LeftMirrorBroken, RewiredActions.Breakdown_Break_Left_Mirror),
            new InputToValue("Right mirror", (int)Id.RightMirrorBroken, RewiredActions.Breakdown_Break_Right_Mirror),
            new InputToValue("Clutch", (int)Id.ClutchBroken, RewiredActions.Breakdown_Break_Clutch),
            new InputToValue("Transmission", (int)Id.TransmissionBroken, RewiredActions.Breakdown_Break_Transmission),
            new InputToValue("Engine", (int)Id.EngineFailure, RewiredActions.Breakdown_Break_Motor),
            new InputToValue("Steering", (int)Id.SteeringBroken, RewiredActions.Breakdown_Break_Steer),
            new InputToValue("ESP", (int)Id.EspBroken, RewiredActions.Breakdown_Break_ESP),
            new InputToValue("Fifth wheel", (int)Id.FifthWheelBroken, RewiredActions.Breakdown_Break_Fifth_Wheel),
            new InputToValue("Door", (int)Id.DoorBroken, RewiredActions.Breakdown_Break__Door),
            new InputToValue("Hydraulic system", (int)Id.SnowPlowHydraulicFailure, RewiredActions.Breakdown_Break_Hydraulic_System),
            new InputToValue("Lift joystick", (int)Id.LiftJoystickFailure, RewiredActions.Breakdown_Break_LiftJoystick)
        };

        /// <summary>
        /// Read after the toggle list in Update, so if a toggle and this button fire in the same
        /// frame, the toggle runs first and RepairAll runs after it.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))]
        public int fixAllButton = RewiredActions.Breakdown_FixAll;

        public override void Update()
        {
            // Guards every use of component below: while IsReady is false, no breakdown is toggled
            // or repaired.
            if (!IsReady())
            {
                return;
            }

            // Toggle flips one breakdown, so pressing the Puncture button once breaks the tire and
            // pressing it again repairs it.
            SetListValue(breakdownButtons, id => component.Toggle((Id)id));

            if (IsButtonDown(fixAllButton))
            {
                component.RepairAll();
            }
        }
    }
}
