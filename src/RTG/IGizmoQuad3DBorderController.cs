/*
 * Contract for a 3D quad border controller; its epsilon and transform updates take a zoom factor.
 */
namespace RTG
{
    public interface IGizmoQuad3DBorderController
    {
        void UpdateHandles();
        void UpdateEpsilons(float zoomFactor);
        void UpdateTransforms(float zoomFactor);
    }
}
