// Stand-in for SimpleImpersonation.Impersonation (the SimpleImpersonation library): Windows LogonUser
// impersonation. This machine has no Windows logon: the block runs as the current user, and the logon
// asked for is logged.
using System;

namespace SimpleImpersonation
{
    public sealed class Impersonation : IDisposable
    {
        private Impersonation()
        {
        }

        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType)
        {
            UnityEngine.Debug.Log("SimpleImpersonation: no Windows logon here, " + domain + "\\" + username + " (" + logonType + ") runs as the current user");
            return new Impersonation();
        }

        public void Dispose()
        {
        }
    }
}
