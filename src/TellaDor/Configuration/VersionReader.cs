using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Versions of the running simulator, as reported to the maker's servers.
    /// </summary>
    public static class VersionReader
    {
        public static string GetPublicVersion()
        {
            return Application.version;
        }

        // The sources keep no separate internal version number: the build's version stands for it.
        public static string GetInternalVersion()
        {
            return Application.version;
        }
    }
}
