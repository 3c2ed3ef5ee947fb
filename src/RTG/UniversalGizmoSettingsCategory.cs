/*
 * Three universal gizmo settings categories: move, rotate and scale.
 */
namespace RTG
{
    public enum UniversalGizmoSettingsCategory
    {
        Move,
        Rotate,
        Scale
    }
}
