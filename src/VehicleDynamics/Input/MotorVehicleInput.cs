/*
 * Declares the input modules for a road vehicle, from steering and pedals to doors and cargo, as
 * fields for BaseInput's reflection scan; only assigned, enabled modules are driven.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class MotorVehicleInput : VehicleDynamicsProBasicInput
    {
        public SteeringWheelInput steeringWheel;
        public AxisInput throttle;
        public ThrotleInput ThrottleInput;
        public ClutchInput clutch;
        public VehicleKeyInput ignition;
        public BrakesInput brakes;
        public GearInput gearInput;
        public SpeedControlInput speedControl;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
        public DoorsWithRampInput doorsWithramp;
    }
}
