using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The lean of the rider of a two-wheeler, from its axis.
    /// </summary>
    [Serializable]
    public class LeanInput : VehicleComponentInput<IMotorcycleLean>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int leanAxis = RewiredActions.Motorcycle_Lean;

        public override void FixedUpdate()
        {
            if (!IsReady())
            {
                return;
            }
            component.LeanInput = inputService.GetAxis(leanAxis);
        }
    }
}
