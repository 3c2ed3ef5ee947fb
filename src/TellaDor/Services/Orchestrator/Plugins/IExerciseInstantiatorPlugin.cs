namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Plugin that instantiates the exercise (the prefab of its FSM) in the scene.
    /// </summary>
    public interface IExerciseInstantiatorPlugin : IOrchestratorPlugin
    {
    }
}
