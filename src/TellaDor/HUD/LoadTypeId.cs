/*
 * Load categories numbered zero to six, from living solid to grain.
 */
namespace TellaDor.HUD
{
    public enum LoadTypeId
    {
        LIVING_SOLID = 0,
        PASSENGERS = 1,
        DIVISIBLE_SOLID = 2,
        INDIVISIBLE_SOLID = 3,
        DANGEROUS_LIQUID = 4,
        LIQUID = 5,
        GRAIN = 6
    }
}
