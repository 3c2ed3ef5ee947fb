/*
 * Two 2D shape border types: thin or thick.
 */
namespace RTG
{
    public enum Shape2DBorderType
    {
        Thin,
        Thick
    }
}
