namespace VehicleDynamics
{
    /// <summary>
    /// The steering of a vehicle.
    /// </summary>
    public interface ISteer
    {
        float Effectiveness { get; set; }
        float NormalizedSteer { get; set; }
    }
}
