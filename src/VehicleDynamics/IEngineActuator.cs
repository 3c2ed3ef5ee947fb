namespace VehicleDynamics
{
    /// <summary>
    /// The actuator of an engine.
    /// </summary>
    public interface IEngineActuator
    {
    }
}
