namespace VehicleDynamics
{
    /// <summary>
    /// The H-pattern gear lever of a vehicle.
    /// </summary>
    public interface IGearStateMachine
    {
    }
}
