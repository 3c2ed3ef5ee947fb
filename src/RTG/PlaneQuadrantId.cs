/*
 * Names the four quadrants of a plane, first through fourth.
 */
namespace RTG
{
    public enum PlaneQuadrantId
    {
        First,
        Second,
        Third,
        Fourth
    }
}
