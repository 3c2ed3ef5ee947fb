namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that starts and stops the culling of the scene objects.
    /// </summary>
    public interface ICullingService : ISceneService
    {
    }
}
