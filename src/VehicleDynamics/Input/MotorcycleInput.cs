/*
 * Holds motorcycle input modules as fields found by BaseInput. It derives from BaseInput directly,
 * so it leaves the vehicle's standard input components on and does not switch itself off.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class MotorcycleInput : BaseInput
    {
        public MotorBikeHandleBarInput steeringWheel;
        public ThresholdAxisInput throttle;
        public ThresholdAxisInput clutch;
        public MotorcycleIgnitionInput ignition;
        public SimpleGearInput geabox;
        public MotorcycleBrakesInput brakes;
        public LeanInput lean;
        public kickstandInput kickstand;
        public ManeuverInput maneuver;
        public FallOffInput fallOff;
    }
}
