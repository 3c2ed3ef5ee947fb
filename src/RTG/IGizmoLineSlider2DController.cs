/*
 * Contract for a 2D line slider controller, with separate updates for its handles, transforms and
 * epsilons.
 */
namespace RTG
{
    public interface IGizmoLineSlider2DController
    {
        void UpdateHandles();
        void UpdateTransforms();
        void UpdateEpsilons();
    }
}
