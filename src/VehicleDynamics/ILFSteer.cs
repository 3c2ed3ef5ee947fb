namespace VehicleDynamics
{
    /// <summary>
    /// The steering of a lateral forklift, with its wheel mode.
    /// </summary>
    public interface ILFSteer
    {
        float DeltaAngle { get; set; }
        float WheelAngle { get; set; }
        LateralForkliftWheelMode WheelMode { get; set; }
    }
}
