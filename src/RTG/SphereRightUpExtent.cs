/*
 * Four sphere extents in its right/up plane: left, up, right and down.
 */
namespace RTG
{
    public enum SphereRightUpExtent
    {
        Left, 
        Up,
        Right,
        Down
    }
}
