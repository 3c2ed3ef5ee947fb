namespace TellaDor.Services
{
    /// <summary>
    /// Error codes, inside the group of a service, for the failures of a MonoService.
    /// </summary>
    public static class MonoServiceFailErrorCode
    {
        // error_codes.xml is not in the sources: 1 is the code that the services report when instanced twice.
        public const int MultipleInstance = 1;
        public const int BinaryReaderNull = 2;
    }
}
