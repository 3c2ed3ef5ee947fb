/*
 * Four universal gizmo settings types: 2D and 3D settings, and 2D and 3D look and feel.
 */
namespace RTG
{
    public enum UniversalGizmoSettingsType
    {
        Settings2D,
        Settings3D,
        LookAndFeel2D,
        LookAndFeel3D
    }
}
