/*
 * Combines the pedal throttle and the hand accelerator each frame by taking the larger value. The
 * result is written as the relative throttle percentage in OBDII form.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class TwoThrottleModesInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        [FormerlySerializedAs("FirstThrottleInputId")]
        public int firstThrottleInputId = RewiredActions.Vehicle_Throttle;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        [FormerlySerializedAs("SecondThrottleInputId")]
        public int secondThrottleInputId = RewiredActions.Machinery_HandAccelerator;

        public override void Update()
        {
            var throttle1 = inputService.GetAxis(firstThrottleInputId);
            var throttle2 = inputService.GetAxis(secondThrottleInputId);
            //Most aggresive
            int throttle = Utils.Float2ODBII(Mathf.Max(throttle1, throttle2));
            SetValue((int)OBDIIComponent.RelativeThrottlePercentage, throttle);
        }
    }
}
