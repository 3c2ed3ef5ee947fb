// The library's own LogonType, which src/SimpleImpersonation held (moved here beside its stand-in Impersonation).
namespace SimpleImpersonation
{
    /// <summary>  
    /// Logon methods.  
    /// See MSDN (http://msdn2.microsoft.com/en-us/library/system.security.principal.logontype.aspx).  
    /// </summary>  
    public enum LogonType
    {
        /// <summary>  
        /// This logon type is intended for users who will be interactively using the computer,  
        /// such as a user being logged on  
        /// by a terminal server, remote shell, or similar process.  
        /// This logon type has the additional expense of caching logon information for disconnected operations;  
        /// therefore, it is inappropriate for some client/server applications,  
        /// such as a mail server.  
        /// </summary>  
        Interactive = 2,

        /// <summary>  
        /// This logon type is intended for high performance servers to authenticate plaintext passwords.  
        /// The LogonUser function does not cache credentials for this logon type.  
        /// </summary>  
        Network = 3,

        /// <summary>  
        /// This logon type is intended for batch servers,  
        /// where processes may be executing on behalf of a user without their direct intervention.  
        /// </summary>  
        Batch = 4,

        /// <summary>  
        /// Indicates a service-type logon. The account provided must have the service privilege enabled.  
        /// </summary>  
        Service = 5,

        /// <summary>  
        /// This logon type preserves the name and password in the authentication package, which allows the server to make  
        /// connections to other network servers while impersonating the client. A server can accept plaintext credentials  
        /// from a client, call LogonUser, verify that the user can access the system across the network, and still  
        /// communicate with other servers.  
        /// NOTE: Windows NT:  This value is not supported.  
        /// </summary>  
        NetworkCleartext = 8,

        /// <summary>  
        /// This logon type allows the caller to clone its current token and specify new credentials for outbound connections.  
        /// The new logon session has the same local identifier but uses different credentials for other network connections.  
        /// NOTE: This logon type is supported only by the LOGON32_PROVIDER_WINNT50 logon provider.  
        /// NOTE: Windows NT:  This value is not supported.  
        /// </summary>  
        NewCredentials = 9,

        /// <summary>  
        /// Interactive Mode.   
        /// </summary>  
        Unlock = 7
    }
}
