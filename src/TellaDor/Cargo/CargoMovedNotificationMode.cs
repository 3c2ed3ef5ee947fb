/*
 * Lists three modes for cargo-moved notification: zone, distance or loading zone.
 */
namespace TellaDor.Cargo
{
    public enum CargoMovedNotificationMode
    {
        ZONE_MODE,
        DISTANCE_MODE,
        LOADING_UNLOADING_ZONE_MODE
    }
}
