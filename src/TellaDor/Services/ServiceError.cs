namespace TellaDor.Services
{
    /// <summary>
    /// Error groups that scene services report through OnServiceFailed.
    /// </summary>
    public static class ServiceError
    {
        // error_codes.xml is not in the sources: the group that the other scene services report when instanced twice (0x13).
        public const int SCENE_ALREADY_INITIALIZED = 0x13;
    }
}
