namespace TellaDor.Cargo
{
    public enum CargoMovedNotificationMode
    {
        ZONE_MODE,
        DISTANCE_MODE
    }
}
