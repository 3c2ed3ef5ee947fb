/*
 * Adds the breakdown module to the basic vehicle-input component.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class CommonInput : VehicleDynamicsProBasicInput
    {
        public BreakdownInput breakdownInput;
    }
}
