/*
 * Weakens a forklift lifter's hydraulics while broken by setting its effectiveness to the
 * inspector value, then sets it back to full on repair.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class ForkliftHydraulicFailure : global::VehicleDynamics.Breakdown.Breakdown
    {
        [SerializeField, Range(0f, 1f)]
        private float HydraulicEffectiveness;
        private ILifter lifter;

        public override Id Id => Id.ForkliftHydraulicFailure;
        public override string Locution => "";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        public override void Break()
        {
            lifter.HydraulicEffectiveness = HydraulicEffectiveness;
            base.Break();
        }

        public override void Repair()
        {
            // Repair writes 1 rather than a saved value, so a broken value of 0.3 returns to 1
            // even if the lifter started lower.
            lifter.HydraulicEffectiveness = 1;
            base.Repair();
        }
    }
}
