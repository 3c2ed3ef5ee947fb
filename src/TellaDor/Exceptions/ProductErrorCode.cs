namespace TellaDor.Exceptions
{
    // error_codes.xml is not in the sources: numbered in the order of first use.
    public enum ProductErrorCode
    {
        NotFound = 1,
        OutputDeviceNotFound = 2
    }
}
