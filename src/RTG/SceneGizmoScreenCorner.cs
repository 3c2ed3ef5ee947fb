/*
 * Four screen corners for the scene gizmo, listed clockwise from top-left.
 */
namespace RTG
{
    public enum SceneGizmoScreenCorner
    {
        TopLeft,
        TopRight, 
        BottomRight,
        BottomLeft
    }
}
