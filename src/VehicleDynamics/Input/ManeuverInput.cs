using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The maneuvering of a two-wheeler pushed at low speed, from its axis.
    /// </summary>
    [Serializable]
    public class ManeuverInput : VehicleComponentInput<IManeuver>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int maneuverAxis = RewiredActions.Motorcycle_Maneuver;

        public override void FixedUpdate()
        {
            if (!IsReady())
            {
                return;
            }
            component.SetInput(inputService.GetAxis(maneuverAxis));
        }
    }
}
