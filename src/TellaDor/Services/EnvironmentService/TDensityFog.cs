/*
 * Fog density modes. FORCED_FOG shares the value of EVENT, so the two compare equal.
 */
namespace TellaDor.Services.EnvironmentService
{
    public enum TDensityFog
    {
        DEFAULT = 0,
        EVENT = 1,
        DIP = 2,
        BEAM = 3,
        ANTIFOG = 4,
        FORCED_FOG = EVENT,
    }
}
