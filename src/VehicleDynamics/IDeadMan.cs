namespace VehicleDynamics
{
    /// <summary>
    /// The dead man device of a vehicle: the operator has to be on it.
    /// </summary>
    public interface IDeadMan
    {
        bool IsDead { get; set; }
    }
}
