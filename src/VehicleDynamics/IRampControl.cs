namespace VehicleDynamics
{
    /// <summary>
    /// The ramp of a vehicle.
    /// </summary>
    public interface IRampControl
    {
        void Block();
        void Extend();
        void Retract();
        bool IsFullyExtended { get; }
        bool IsFullyRetracted { get; }
        void Unblock();
    }
}
