namespace TellaDor.Exceptions
{
    /// <summary>
    /// Severity of an SMKException raised with a product error code (ErrorCode).
    /// </summary>
    public enum ExceptionType
    {
        WARNING
    }
}
