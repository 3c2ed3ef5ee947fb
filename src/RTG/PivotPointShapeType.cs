/*
 * Two pivot point shape options: square and circle.
 */
namespace RTG
{
    public enum PivotPointShapeType
    {
        Square,
        Circle
    }
}
