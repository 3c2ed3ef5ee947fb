namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// An environment event of the scene (dust cloud, deformable surface ...) that the instructor switches on and off
    /// </summary>
    public interface IEnvironmentEvent
    {
        event EnvironmentEventDelegate OnEnvEvent;
    }
}
