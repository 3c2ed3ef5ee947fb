namespace VehicleDynamics
{
    /// <summary>
    /// A rabbit/turtle speed mode control with priorities: the automatic mode (the vehicle's own) before the user's.
    /// </summary>
    public interface IRabbitTurtleControlPrioritized : IRabbitTurtleControl
    {
        void SetMode(RabbitTurtleControl.Mode newMode, bool automatic);
    }
}
