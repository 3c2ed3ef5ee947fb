namespace TellaDor.Services
{
    /// <summary>
    /// Error codes, inside their group, that scene services report through OnServiceFailed.
    /// </summary>
    public static class ServiceSeverity
    {
        // error_codes.xml is not in the sources: the code that the other scene services report when instanced twice (1).
        public const int CONFIGURATION_ERROR = 1;
    }
}
