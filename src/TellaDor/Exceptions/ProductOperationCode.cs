namespace TellaDor.Exceptions
{
    // error_codes.xml is not in the sources: numbered in the order of first use.
    public enum ProductOperationCode
    {
        Initializing = 1,
        Output = 2
    }
}
