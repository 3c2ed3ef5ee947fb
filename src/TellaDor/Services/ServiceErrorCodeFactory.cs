namespace TellaDor.Services
{
    /// <summary>
    /// Error groups of the services, by kind of service, for OnServiceFailed.
    /// </summary>
    public static class ServiceErrorCodeFactory
    {
        public static class ServiceType
        {
            // error_codes.xml is not in the sources: scene services use group 0x13, the others follow it.
            public const int Scenei = 0x13;
            public const int Traffic = 0x14;
        }
    }
}
