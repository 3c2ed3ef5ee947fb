/*
 * Copies the throttle axis onto the vehicle's IThrotle component unscaled each frame while the
 * module is ready.
 */
using UnityEngine;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ThrotleComponentInput : VehicleComponentInput<IThrotle>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int ThrotleAxis = 26;

        public override void Update()
        {
            if (!IsReady()) return;
            float value = inputService.GetAxis(ThrotleAxis);
            component.NormalizedThrotle = value;
        }
    }
}
