/*
 * Sets the ignition key state on the vehicle's IIgnitionController component from button input
 * each frame while the module is ready.
 */
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    class PowerEngineOnComponentInput : VehicleComponentInput<IIgnitionController>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int key1Button = 30;

        [ActionIdProperty(typeof(RewiredActions))]
        public int key2Button = 31;

        public override void Update()
        {
            if (!IsReady()) return;
            IgnitionState key = GetKeyStatus();
            component.SetKeyStatus(key);
        }

        private IgnitionState GetKeyStatus()
        {

            bool key1 = inputService.GetButton(key1Button);
            bool key2 = inputService.GetButton(key2Button);
            // Only the first key button decides: held gives On, released gives Off, whatever the
            // second button reads.
            if (key1)
            {
                return IgnitionState.On;
            }
            return IgnitionState.Off;
        }
    }
}
