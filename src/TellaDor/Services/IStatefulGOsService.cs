namespace TellaDor.Services
{
    /// <summary>
    /// Takes the objects of the scene that keep a state (StatefulGODescriptor) back to their initial state when the
    /// user vehicle respawns.
    /// </summary>
    public interface IStatefulGOsService : ISceneService
    {
    }
}
