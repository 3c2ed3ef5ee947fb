namespace VehicleDynamics
{
    /// <summary>
    /// The rabbit/turtle (fast/slow) speed mode of a vehicle.
    /// </summary>
    public interface IRabbitTurtleController
    {
    }
}
