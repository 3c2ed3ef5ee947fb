/*
 * Two 3D shape raycast modes: against the solid shape or its wireframe.
 */
namespace RTG
{
    public enum Shape3DRaycastMode
    {
        Solid,
        Wire
    }
}
