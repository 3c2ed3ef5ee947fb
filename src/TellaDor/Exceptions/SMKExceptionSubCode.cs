namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error codes within a group of SMKExceptionCodes.
    /// </summary>
    public enum SMKExceptionSubCode
    {
        // Cerberus: 32.5 is the failed creation of the Cerberus library object (Cerberus.Cerberin).
        SERV_CERBERUS_CantCreateCerberusLibraryObject = 5,
        // Not derivable from the sources: first code of their groups.
        CER_WEBSERVICES_HWIDCERBERUS = 1,
        SERV_SIMFLEETSERVICE_GetAuthenticationTypeFailed = 1
    }
}
