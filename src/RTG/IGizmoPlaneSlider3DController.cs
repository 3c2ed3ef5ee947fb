/*
 * Contract for a 3D plane slider controller; its transform and epsilon updates take a zoom factor.
 */
namespace RTG
{
    public interface IGizmoPlaneSlider3DController
    {
        void UpdateHandles();
        void UpdateTransforms(float zoomFactor);
        void UpdateEpsilons(float zoomFactor);
    }
}
