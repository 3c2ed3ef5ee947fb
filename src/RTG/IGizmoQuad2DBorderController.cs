/*
 * Contract for a 2D quad border controller, with parameterless handle, epsilon and transform
 * updates.
 */
namespace RTG
{
    public interface IGizmoQuad2DBorderController
    {
        void UpdateHandles();
        void UpdateEpsilons();
        void UpdateTransforms();
    }
}
