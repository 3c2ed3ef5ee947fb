namespace VehicleDynamics
{
    /// <summary>
    /// An engine of the component-based model (PowerTrainAGX): an engine whose power train can be switched off.
    /// </summary>
    public interface IEngineExtended : IEngine
    {
        bool PowerTrainEnabled { get; set; }
    }
}
