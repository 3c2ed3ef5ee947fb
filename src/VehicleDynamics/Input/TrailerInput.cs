/*
 * Declares the brake, aids, cargo and door modules for a trailer on the basic vehicle-input
 * component.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class TrailerInput : VehicleDynamicsProBasicInput
    {
        public TrailerBrakesInput brakes;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
    }
}
