namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin of the third step of the net initialization: OnPluginInitialized tells that this end is ready to
    /// receive the net objects of the other.
    /// </summary>
    public interface INetInitializeThirdStepPlugin : IOrchestratorPlugin
    {
    }
}
