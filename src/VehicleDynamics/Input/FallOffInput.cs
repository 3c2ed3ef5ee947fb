using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The buttons that make the rider of a two-wheeler fall off and get up.
    /// </summary>
    [Serializable]
    public class FallOffInput : VehicleComponentInput<IFallOff>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int fallOffButton = RewiredActions.Motorcycle_FallOff;

        [ActionIdProperty(typeof(RewiredActions))]
        public int getUpButton = RewiredActions.Motorcycle_GetUp;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            if (IsButtonDown(fallOffButton))
            {
                component.FallOff();
            }
            else if (IsButtonDown(getUpButton))
            {
                component.GetUp();
            }
        }
    }
}
