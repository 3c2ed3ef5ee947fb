/*
 * Contract for a 2D polygon border controller, with parameterless handle, epsilon and transform
 * updates.
 */
namespace RTG
{
    public interface IGizmoPolygon2DBorderController
    {
        void UpdateHandles();
        void UpdateEpsilons();
        void UpdateTransforms();
    }
}
