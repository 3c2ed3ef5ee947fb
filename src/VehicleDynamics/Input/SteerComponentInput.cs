/*
 * Copies the wheel axis onto the vehicle's ISteer component as a normalized steer value once the
 * module is ready.
 */
using UnityEngine;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class SteerComponentInput : VehicleComponentInput<ISteer>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int WheelAxis = 28;
        public bool ReverseSignal = false;

        public override void Update()
        {
            if (!isReady) return;
            float value = inputService.GetAxis(WheelAxis);
            // ReverseSignal flips the sign, so an axis of 0.4 becomes -0.4.
            component.NormalizedSteer = ReverseSignal ? -value : value;
        }
    }

}
