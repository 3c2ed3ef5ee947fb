/*
 * Adds the spreader module to the basic vehicle-input component.
 */
using UnityEngine;
using VehicleDynamics.Input;

namespace VehicleDynamics.Input
{
    public class ReachStackerInput : VehicleDynamicsProBasicInput
    {
        public SpreaderInput spreaderInput;
    }
}
