namespace VehicleDynamics
{
    /// <summary>
    /// A rabbit/turtle speed mode control with priorities.
    /// </summary>
    public interface IRabbitTurtleControlPrioritized
    {
        void SetMode(RabbitTurtleControl.Mode newMode, bool automatic);
    }
}
