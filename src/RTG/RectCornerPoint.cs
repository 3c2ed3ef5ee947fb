/*
 * Rectangle corner names, listed in the same clockwise order from top-left.
 */
namespace RTG
{
    public enum RectCornerPoint
    {
        TopLeft,
        TopRight, 
        BottomRight,
        BottomLeft
    }
}
