namespace VehicleDynamics
{
    /// <summary>
    /// The static information of a vehicle.
    /// </summary>
    public interface IStaticInfo
    {
        float AccelerationMSFactor { get; set; }
        float MaxSpeed { get; }
        float SelfAlignmentTorqueFactor { get; set; }
    }
}
