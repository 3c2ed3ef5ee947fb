/*
 * Contract for a RATriangle 3D border controller; its epsilon and transform updates take a zoom
 * factor.
 */
namespace RTG
{
    public interface IGizmoRATriangle3DBorderController
    {
        void UpdateHandles();
        void UpdateEpsilons(float zoomFactor);
        void UpdateTransforms(float zoomFactor);
    }
}
