namespace VehicleDynamics
{
    /// <summary>
    /// The inclinometer of a vehicle: its pitch and roll.
    /// </summary>
    public interface IInclinometer
    {
        float Pitching { get; }
        float Rolling { get; }
    }
}
