/*
 * Six triangular prism corners, three on the base and three on the top.
 */
namespace RTG
{
    public enum TriangularPrismCorner
    {
        BaseLeft, 
        BaseRight,
        BaseForward,
        TopLeft,
        TopForward,
        TopRight
    }
}
