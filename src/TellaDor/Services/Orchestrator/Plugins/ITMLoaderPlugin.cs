namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that loads the Training Manager exercise being edited and makes it the exercise of the scene.
    /// </summary>
    public interface ITMLoaderPlugin : IOrchestratorPlugin
    {
    }
}
