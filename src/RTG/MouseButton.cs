/*
 * Left, right and middle mouse buttons, with None as a fourth value.
 */
namespace RTG
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        None
    }
}
