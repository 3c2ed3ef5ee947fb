/*
 * Adds the fork module to the basic vehicle-input component.
 */
using VehicleDynamics.Input;
using UnityEngine;
namespace VehicleDynamics.Input
{
    public class ForkliftInput : VehicleDynamicsProBasicInput

    {
        public ForkInput forkInput;
    }
}
