/*
 * Sets the cargo load from buttons. Preset buttons jump to a fixed fill level, while the increase
 * and decrease buttons move the current FillLevel by weightStep, clamped to the 0 to 1 range.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The load of the cargo: buttons that set its fill level (0, 25, 50, 75 or 100 percent) and buttons that raise or
    /// lower it by a step.
    /// </summary>
    [Serializable]
    public class CargoInput : VehicleComponentInput<ICargo>
    {
        public List<InputToValue> loadPercentages = new List<InputToValue>
        {
            new InputToValue("0%", 0, RewiredActions.Cargo_Weight0),
            new InputToValue("25%", 25, RewiredActions.Cargo_Weight25),
            new InputToValue("50%", 50, RewiredActions.Cargo_Weight50),
            new InputToValue("75%", 75, RewiredActions.Cargo_Weight75),
            new InputToValue("100%", 100, RewiredActions.Cargo_Weight100)
        };

        [ActionIdProperty(typeof(RewiredActions))]
        public int increaseWeight = RewiredActions.Cargo_IncreaseWeight;

        [ActionIdProperty(typeof(RewiredActions))]
        public int decreaseWeight = RewiredActions.Cargo_DecreaseWeight;

        [Range(0f, 1f)]
        public float weightStep = 0.25f;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }

            // Presets are stored as whole percents and divided by 100, so the 75 entry sets 0.75,
            // the same 0 to 1 scale that the step buttons clamp to.
            SetListValue(loadPercentages, percentage => component.SetLoadPercentage(percentage / 100f));

            // Else-if: when both step buttons go down in one frame, only the increase runs.
            if (IsButtonDown(increaseWeight))
            {
                // Example: a fill of 0.9 plus a step of 0.25 gives 1.15, which is clamped to 1;
                // decreasing from 0.1 gives 0 rather than -0.15.
                component.SetLoadPercentage(Mathf.Clamp01(component.FillLevel() + weightStep));
            }
            else if (IsButtonDown(decreaseWeight))
            {
                component.SetLoadPercentage(Mathf.Clamp01(component.FillLevel() - weightStep));
            }
        }
    }
}
