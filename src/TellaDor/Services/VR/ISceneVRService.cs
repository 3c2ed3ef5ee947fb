namespace TellaDor.Services.VR
{
    /// <summary>
    /// Scene service that sets up the virtual reality devices in the simulation scene.
    /// </summary>
    public interface ISceneVRService : ISceneService
    {
    }
}
