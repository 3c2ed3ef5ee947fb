/*
 * Declares one public field for each input module type, so BaseInput's field scan picks up every
 * one that is assigned and enabled and drives them all from one component. Being a
 * VehicleDynamicsProBasicInput, it also switches off the vehicle's standard input components and
 * stays disabled until a vehicle controller is bound.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class EveryInputController : VehicleDynamicsProBasicInput
    {
        public AidsInput aidsInput;
        public AxisInput axisInput;
        public BrakesInput brakesInput;
        public BreakdownInput breakdownInput;
        public ButtonInput buttonInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
        public DumperInput dumperInput;
        public ExcavatorInput excavatorInput;
        public FallOffInput fallOffInput;
        public GearInput gearInput;
        public kickstandInput kickstandInput;
        public LeanInput leanInput;
        public ManeuverInput maneuverInput;
        public MotorcycleIgnitionInput motorcycleIgnitionInput;
        public SimpleGearInput simpleGearInput;
        public SnowPlowInput snowPlowInput;
        public SpeedControlInput speedControlInput;
        public SteeringWheelInput steeringWheelInput;
        public ThresholdAxisInput thresholdAxisInput;
        public TracksInput tracksInput;
        public TrailerBrakesInput trailerBrakesInput;
        public VehicleKeyInput vehicleKeyInput;
        public WheelLoaderInput wheelLoaderInput;
        public BackhoeLoaderInput backhoeLoaderInput;
        public StabilizersInput stabilizersInput;
        public RabbitTurtleInput rabbitTurtleInput;
        public TwoThrottleModesInput twoThrottleModesInput;
        public ThrotleInput throtleInput;
    }
}
