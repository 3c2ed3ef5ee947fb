namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// The snow chains of a vehicle.
    /// </summary>
    public interface IChains
    {
    }
}
