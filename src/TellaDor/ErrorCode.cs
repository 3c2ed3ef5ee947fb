namespace TellaDor
{
    /// <summary>
    /// Product error codes of the SMKException(ExceptionType, ErrorCode, message) form.
    /// </summary>
    public enum ErrorCode
    {
        ERR_PRODUCT_CONFIGURATION_NOT_FOUND
    }
}
