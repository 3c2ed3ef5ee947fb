// Stand-in for Runtime Transform Gizmos (RTG): the gizmo, scene gizmo camera and input device types that
// the interfaces and delegates in src/RTG take as parameters. src/ uses nothing of them, so they are empty.
namespace RTG
{
    public class Gizmo
    {
    }

    public class RTSceneGizmoCamera
    {
    }

    public interface IInputDevice
    {
    }
}
