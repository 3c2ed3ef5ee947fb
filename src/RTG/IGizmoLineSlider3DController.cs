/*
 * Same three updates as the 2D line slider controller, except that transforms and epsilons receive
 * a zoom factor.
 */
namespace RTG
{
    public interface IGizmoLineSlider3DController
    {
        void UpdateHandles();
        void UpdateTransforms(float zoomFactor);
        void UpdateEpsilons(float zoomFactor);
    }
}
