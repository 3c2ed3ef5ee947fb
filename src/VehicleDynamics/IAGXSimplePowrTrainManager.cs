namespace VehicleDynamics
{
    /// <summary>
    /// The AGX power train of a vehicle.
    /// </summary>
    public interface IAGXSimplePowrTrainManager
    {
    }
}
