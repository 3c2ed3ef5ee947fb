namespace VehicleDynamics
{
    /// <summary>
    /// The retarder of a vehicle: the retarder level selected on the brakes (what the retarder brakes with
    /// once throttle, clutch and gear allow it).
    /// </summary>
    public interface IRetarderController
    {
        int RealRetarderLevel { get; }
    }
}
