namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// Scene service that loads the scenery of the exercise.
    /// </summary>
    public interface ISceneryService : ISceneService
    {
    }
}
