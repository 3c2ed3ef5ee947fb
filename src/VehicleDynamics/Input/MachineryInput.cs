/*
 * Declares the input modules used by construction machinery as fields, which BaseInput finds by
 * reflection and drives each frame. The base class switches off the vehicle's standard input and
 * keeps this component off until a controller is bound.
 */
using VehicleDynamics.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class MachineryInput : VehicleDynamicsProBasicInput
    {
        public VehicleKeyInput ignitionInput;
        public WheelLoaderInput wheelLoaderInput;
        public DumperInput dumperInput;
        public TracksInput tracksInput;
        public ExcavatorInput excavatorInput;
        public BackhoeLoaderInput backhoeLoaderInput;
        public StabilizersInput stabilizersInput;
        public RabbitTurtleInput rabbitTurtleInput;
        public TwoThrottleModesInput twoThrottleModesInput;
        public MachineryBrakesInput machineryBrakes;
        public RipperInput ripperInput;
        public MachineryBladeInput machineryBladeInput;
    }
}
