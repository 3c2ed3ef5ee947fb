using System.IO;
using UnityEngine;

namespace TellaDor.Log
{
    /// <summary>
    /// The log files of a session: written as *.tmplog in the temporary log folder while the simulator runs.
    /// </summary>
    public static class FileLogHandler
    {
        public static string TempLogPath()
        {
            return Path.Combine(Application.temporaryCachePath, "Logs");
        }
    }
}
