namespace VehicleDynamics
{
    /// <summary>
    /// The rabbit/turtle (fast/slow) speed mode control of a vehicle.
    /// </summary>
    public interface IRabbitTurtleControl
    {
        void SetMode(RabbitTurtleControl.Mode newMode);
    }
}
