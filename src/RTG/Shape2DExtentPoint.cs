/*
 * Four extent points of a 2D shape: left, top, right and bottom.
 */
namespace RTG
{
    public enum Shape2DExtentPoint
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
