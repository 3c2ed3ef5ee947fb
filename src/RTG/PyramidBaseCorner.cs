/*
 * Names the four base corners of a pyramid, combining right or left with forward or back.
 */
namespace RTG
{
    public enum PyramidBaseCorner
    {
        RightForward,
        RightBack,
        LeftBack,
        LeftForward
    }
}
