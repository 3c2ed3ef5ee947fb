/*
 * Names the three points of a right-angle triangle: the right-angle corner, up and right.
 */
namespace RTG
{
    public enum RightAngTriPoint
    {
        RightAngleCorner,
        Up,
        Right
    }
}
