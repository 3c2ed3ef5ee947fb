using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The ignition of a motorcycle: the key, and the kill switch, which keeps the ignition off while it is on.
    /// </summary>
    [Serializable]
    public class MotorcycleIgnitionInput : VehicleKeyInput
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int killSwitchButton = RewiredActions.Motorcycle_KillSwitch;

        public override void FixedUpdate()
        {
            IgnitionState state = IsButton(killSwitchButton) ? IgnitionState.Off : GetKeyStatus();
            ignitionController.SetKeyStatus(state);
        }
    }
}
