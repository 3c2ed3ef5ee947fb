namespace VehicleDynamics
{
    /// <summary>
    /// An engine of the component-based model.
    /// </summary>
    public interface IEngineExtended
    {
        bool PowerTrainEnabled { get; set; }
    }
}
