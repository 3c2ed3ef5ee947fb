/*
 * Direction of a 2D shape border: inward or outward.
 */
namespace RTG
{
    public enum Shape2DBorderDirection
    {
        Inward,
        Outward
    }
}
