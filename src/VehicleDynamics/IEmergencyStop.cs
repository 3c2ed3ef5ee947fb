namespace VehicleDynamics
{
    /// <summary>
    /// The emergency stop device of a vehicle.
    /// </summary>
    public interface IEmergencyStop
    {
        bool Stopped { get; set; }
    }
}
