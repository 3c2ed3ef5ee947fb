/*
 * Four torus extents: left, forward, right and back.
 */
namespace RTG
{
    public enum TorusExtent
    {
        Left,
        Forward,
        Right,
        Back
    }
}
