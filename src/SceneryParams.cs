/// <summary>
/// Holds two enums, scenery identifiers and localization codes. Each lists DEFAULT first, so
/// DEFAULT has value 0 and is what an unassigned field of either type holds.
/// </summary>
public class SceneryParams
{
    public enum TScenery
    {
        DEFAULT,
        CITYLAND,
        DIRTTRACK,
        HIGHWAYLAND,
        MINELAND,
        MOUNTAINPASS,
        TESTLAND,
        WAREHOUSE,
        OFFROADLAND,
        DYNAMICLAND,
        DIGGLAND,
        CROSSLAND,
        OVERTAKELAND,
        ROUNDABOUTLAND,
        WATERWORLD,
        URBALAND,
        DEBUGLAND,
        PORTEXTERIORAGX,
        WAREHOUSEDHL,
        RUTA_G21_1, RUTA_G21_2, RUTA_G21_3,
        RUTA_G245_1, RUTA_G245_2, RUTA_G245_3,
        DELIVERYCITY,
        INDUSTRYLAND,
        MINEROUTE,
        TOCOPILLAROUTE
    }
    public enum TLocalization
    {
        DEFAULT,
        AR,
        BR,
        MX,
        ES,
        CL,
        BH,
        FR
    }
}
