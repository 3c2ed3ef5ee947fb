namespace ioc.Core
{
    /// <summary>
    /// Group codes of a service failure (the groupCode of ServiceInitializationFailed).
    /// </summary>
    public static class IServiceFailedCode
    {
        /// <summary>
        /// The service was instanced twice.
        /// </summary>
        public const int WrongServiceInstance = 0x13;
    }
}
