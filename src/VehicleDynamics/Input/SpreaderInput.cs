/*
 * Binds the vehicle's ISpreader component and exposes lift and tilt action ids for configuration;
 * its Update sends nothing to the component.
 */
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class SpreaderInput : VehicleComponentInput<ISpreader>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int liftId = 305;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tiltId = 306;

        public override void Update()
        {
        }
    }
}
