using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Values of the input channel of the VPP bus under their OBD-II names.
    /// </summary>
    public enum OBDIIComponent
    {
        SteeringWheelPercentage = InputData.Steer,
        RelativeThrottlePercentage = InputData.Throttle
    }
}
