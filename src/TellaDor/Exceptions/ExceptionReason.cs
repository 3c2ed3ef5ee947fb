namespace TellaDor
{
    /// <summary>
    /// Error groups that services report through OnServiceFailed.
    /// </summary>
    public static class ExceptionReason
    {
        // error_codes.xml is not in the sources: numbered in the order of first use.
        public const int InitializationErrorLocalized = 1;
    }
}
