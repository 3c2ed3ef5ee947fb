/*
 * Listener contract with a bool-returning check and a void notification, each receiving the Gizmo
 * involved.
 */
namespace RTG
{
    public interface IRTTransformGizmoListener
    {
        bool OnCanBeTransformed(Gizmo transformGizmo); 
        void OnTransformed(Gizmo transformGizmo);
    }
}
