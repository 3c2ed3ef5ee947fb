/*
 * Weakens steering while broken by setting the steer component's effectiveness to the inspector
 * value, then sets it back to full on repair.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SteeringBrokenGeneric : global::VehicleDynamics.Breakdown.Breakdown
    {
        [SerializeField, Range(0f, 1f)]
        public float Effectiveness;

        private ISteer _steer;

        public override Id Id => Id.SteeringBroken;
        public override string Locution => "Locution_0042";

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _steer = vehicle.GetInteriorComponent<ISteer>();
        }

        public override void Break()
        {
            _steer.Effectiveness = Effectiveness;
            base.Break();
        }

        public override void Repair()
        {
            // Repair writes 1 rather than a saved value, so an Effectiveness of 0.4 goes back to
            // full steering.
            _steer.Effectiveness = 1;
            base.Repair();
        }
    }
}
