using TellaDor.SimulatorModes;

/// <summary>
/// What applies a descriptor's data to its model, once, for the simulator mode it runs in.
/// </summary>
public interface IDescriptorCreators
{
    /// <summary>
    /// Runs once, with the mode the simulator is running in.
    /// </summary>
    void InitializeCreator(Mode mode);
}
