/*
 * Adds the snow plow module to the basic vehicle-input component.
 */
using VehicleDynamics.Input;
using UnityEngine;
namespace VehicleDynamics.Input
{
    public class SnowRemovalVehicleInput : VehicleDynamicsProBasicInput
    {
        public SnowPlowInput snowPlowInput;
    }
}
