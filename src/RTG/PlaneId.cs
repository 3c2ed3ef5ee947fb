/*
 * Names the three coordinate planes XY, YZ and ZX.
 */
namespace RTG
{
    public enum PlaneId
    {
        XY,
        YZ, 
        ZX
    }
}
