/*
 * Two scene raycast precision levels, BestFit and Box.
 */
namespace RTG
{
    public enum SceneRaycastPrecision
    {
        BestFit, 
        Box
    }
}
