using System;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The door buttons of a vehicle with a ramp at its secondary doors: the ramp extends when they open and retracts
    /// when they close.
    /// </summary>
    [Serializable]
    public class DoorsWithRampInput : DoorsInput
    {
        private IRampControl ramp;

        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            ramp = v.GetInteriorComponent<IRampControl>();
        }

        protected override void ToggleSecondaryDoors()
        {
            base.ToggleSecondaryDoors();
            if (ramp == null)
            {
                return;
            }
            if (component.IsSecondaryDoorsOpen())
            {
                ramp.Extend();
            }
            else
            {
                ramp.Retract();
            }
        }
    }
}
