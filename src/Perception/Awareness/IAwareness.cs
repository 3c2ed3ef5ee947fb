using UnityEngine;

namespace Perception.Awareness
{
    /// <summary>
    /// Who perceives a stimulus: the point and the axes from which distances, angles and lines of sight are measured.
    /// </summary>
    public interface IAwareness
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Up { get; }
    }
}
