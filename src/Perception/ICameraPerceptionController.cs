namespace Perception
{
    /// <summary>
    /// Perception of a logic camera.
    /// </summary>
    public interface ICameraPerceptionController
    {
    }
}
