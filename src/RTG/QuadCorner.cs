/*
 * Names the four corners of a quad, listed clockwise from top-left.
 */
namespace RTG
{
    public enum QuadCorner
    {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
}
