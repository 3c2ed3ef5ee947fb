/*
 * Adds the Pickup4x4Input transfer module to the basic vehicle-input component.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class PickupInput : VehicleDynamicsProBasicInput
    {
        public Pickup4x4Input pickup4x4Input;
    }
}
