namespace ioc.Core
{
    /// <summary>
    /// Severities of a service failure (the errorCode of ServiceInitializationFailed).
    /// </summary>
    public static class IServiceFailedSeverity
    {
        public const int Error = 1;
    }
}
