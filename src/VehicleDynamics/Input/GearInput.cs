/*
 * Routes gear lever input to the gearbox component, and the gearbox's current mode chooses which
 * controls are read. A manual gearbox reads only the direct gear buttons. An automatic one reads
 * the P/R/N/D buttons, the mode up and down buttons, the sequential up and down buttons, the
 * automatic/manual button and the handbrake parking button. Nothing is read until the gearbox is
 * ready.
 */
using System;
using System.Collections.Generic;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The gear lever of a vehicle: the gear buttons of a manual gearbox (reverse -1, neutral 0 and the forward gears),
    /// the sequential shift, the positions and mode shift of an automatic gearbox, the automatic/manual button and the
    /// parking position of the handbrake.
    /// </summary>
    [Serializable]
    public class GearInput : VehicleComponentInput<IGearbox>
    {
        /// <summary>
        /// Values are the gear numbers handed to SetManualGear: -1 is reverse, 0 is neutral and 1
        /// to 16 are forward gears. An entry for a gear the gearbox lacks still passes its number
        /// on if pressed.
        /// </summary>
        public List<InputToValue> manualGears = new List<InputToValue>
        {
            new InputToValue("R", -1, RewiredActions.Gearbox_GearR1),
            new InputToValue("N", 0, RewiredActions.Gearbox_GearN),
            new InputToValue("1", 1, RewiredActions.Gearbox_Gear1),
            new InputToValue("2", 2, RewiredActions.Gearbox_Gear2),
            new InputToValue("3", 3, RewiredActions.Gearbox_Gear3),
            new InputToValue("4", 4, RewiredActions.Gearbox_Gear4),
            new InputToValue("5", 5, RewiredActions.Gearbox_Gear5),
            new InputToValue("6", 6, RewiredActions.Gearbox_Gear6),
            new InputToValue("7", 7, RewiredActions.Gearbox_Gear7),
            new InputToValue("8", 8, RewiredActions.Gearbox_Gear8),
            new InputToValue("9", 9, RewiredActions.Gearbox_Gear9),
            new InputToValue("10", 10, RewiredActions.Gearbox_Gear10),
            new InputToValue("11", 11, RewiredActions.Gearbox_Gear11),
            new InputToValue("12", 12, RewiredActions.Gearbox_Gear12),
            new InputToValue("13", 13, RewiredActions.Gearbox_Gear13),
            new InputToValue("14", 14, RewiredActions.Gearbox_Gear14),
            new InputToValue("15", 15, RewiredActions.Gearbox_Gear15),
            new InputToValue("16", 16, RewiredActions.Gearbox_Gear16)
        };

        /// <summary>
        /// Values are GearboxAutomaticGear members cast to int, and SetAutomaticMode receives that
        /// int.
        /// </summary>
        public List<InputToValue> automaticModes = new List<InputToValue>
        {
            new InputToValue("P", (int)GearboxAutomaticGear.P, RewiredActions.Gearbox_Parking),
            new InputToValue("R", (int)GearboxAutomaticGear.R, RewiredActions.Gearbox_Reverse),
            new InputToValue("N", (int)GearboxAutomaticGear.N, RewiredActions.Gearbox_Neutral),
            new InputToValue("D", (int)GearboxAutomaticGear.D, RewiredActions.Gearbox_Drive)
        };

        [ActionIdProperty(typeof(RewiredActions))]
        public int secuencialGearUp = RewiredActions.Gearbox_SecuencialGearUp;

        [ActionIdProperty(typeof(RewiredActions))]
        public int secuencialGearDown = RewiredActions.Gearbox_SecuencialGearDown;

        [ActionIdProperty(typeof(RewiredActions))]
        public int automaticModeUp = RewiredActions.Gearbox_AutomaticModeUp;

        [ActionIdProperty(typeof(RewiredActions))]
        public int automaticModeDown = RewiredActions.Gearbox_AutomaticModeDown;

        [ActionIdProperty(typeof(RewiredActions))]
        public int autoManualButton = RewiredActions.Gearbox_AutoManual;

        [ActionIdProperty(typeof(RewiredActions))]
        public int handbrakeParkingButton = RewiredActions.Vehicle_HandbrakeParking;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }

            // The early return means that in manual mode the automatic buttons, the sequential
            // shift, the auto/manual button and the parking button are not read. So the
            // auto/manual button is only checked here while the gearbox is not manual.
            if (component.IsManual())
            {
                SetListValue(manualGears, gear => component.SetManualGear(gear));
                return;
            }

            SetListValue(automaticModes, mode => component.SetAutomaticMode(mode));

            // Else-if: up takes precedence when both mode buttons go down in one frame, and each
            // press shifts the mode by one step.
            if (IsButtonDown(automaticModeUp))
            {
                component.ShiftAutomaticMode(1);
            }
            else if (IsButtonDown(automaticModeDown))
            {
                component.ShiftAutomaticMode(-1);
            }

            // Read in the same frame as the mode buttons, so a mode shift and a sequential shift
            // can both happen at once; up again takes precedence over down.
            if (IsButtonDown(secuencialGearUp))
            {
                component.ShiftSecuencialGear(1);
            }
            else if (IsButtonDown(secuencialGearDown))
            {
                component.ShiftSecuencialGear(-1);
            }

            if (IsButtonDown(autoManualButton))
            {
                component.SetAutoManualButton();
            }

            if (IsButtonDown(handbrakeParkingButton))
            {
                // Passes P's value to SetHandBrakeParking whatever automatic mode is currently
                // set.
                component.SetHandBrakeParking((int)GearboxAutomaticGear.P);
            }
        }
    }
}
