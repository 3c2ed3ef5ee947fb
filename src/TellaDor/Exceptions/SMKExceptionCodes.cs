namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error groups (the "group" of "group.code" in error_codes.xml).
    /// </summary>
    public enum SMKExceptionCodes
    {
        // Cerberus raises its errors in group 32 (Cerberus.cs, CheckSimAction "32.5").
        SERV_CERBERUS_Code = 32,
        // Not derivable from the sources: numbered in the order of first use after it.
        CER_WEBSERVICES_Code = 33,
        SERV_SIMFLEETSERVICE_Code = 34
    }
}
