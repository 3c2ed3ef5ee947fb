namespace VehicleDynamics
{
    /// <summary>
    /// The throttle of a vehicle of the component-based model.
    /// </summary>
    public interface IThrotle
    {
        float NormalizedThrotle { get; set; }
    }
}
