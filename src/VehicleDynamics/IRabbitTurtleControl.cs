namespace VehicleDynamics
{
    /// <summary>
    /// The rabbit/turtle (fast/slow) speed mode control of a vehicle.
    /// </summary>
    public interface IRabbitTurtleControl
    {
        RabbitTurtleControl.Mode CurrentMode { get; }

        void SetMode(RabbitTurtleControl.Mode newMode);
    }
}
