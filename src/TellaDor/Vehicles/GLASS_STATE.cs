namespace TellaDor.Vehicles
{
    /// <summary>
    /// State of the interior side of a vehicle's glass, which the glass breakdowns set: normal, broken or covered
    /// with mud. CLEAN is another name of NORMAL (the glass once the mud is wiped off).
    /// </summary>
    public enum GLASS_STATE
    {
        NORMAL,
        BROKEN,
        MUD,
        CLEAN = NORMAL
    }
}
