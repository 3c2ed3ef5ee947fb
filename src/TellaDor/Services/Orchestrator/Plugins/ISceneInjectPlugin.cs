namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that injects the objects of the loaded scenery scenes with the scene's container.
    /// </summary>
    public interface ISceneInjectPlugin : IOrchestratorPlugin
    {
    }
}
