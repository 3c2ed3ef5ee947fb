/*
 * Six signed transform axes, positive and negative for each of X, Y and Z.
 */
namespace RTG
{
    public enum TransformAxis
    {
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY,
        PositiveZ,
        NegativeZ
    }
}
