namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin of the first step of the net initialization: OnPluginInitialized tells that the connection the scene
    /// needs is up.
    /// </summary>
    public interface INetInitializeFirstStepPlugin : IOrchestratorPlugin
    {
    }
}
