namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin of the second step of the net initialization: OnPluginInitialized tells that the scene's net objects are up.
    /// </summary>
    public interface INetInitializeSecondStepPlugin : IOrchestratorPlugin
    {
    }
}
