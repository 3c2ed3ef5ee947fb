namespace VehicleDynamics
{
    /// <summary>
    /// The clutch of a vehicle.
    /// </summary>
    public interface IClutch
    {
        float NormalizedClutch { get; set; }
    }
}
