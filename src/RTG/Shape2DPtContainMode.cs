/*
 * Two ways a 2D shape can contain a point: inside its area or on its border.
 */
namespace RTG
{
    public enum Shape2DPtContainMode
    {
        InsideArea,
        OnBorder
    }
}
