/*
 * Launches the installation's session batch file as a hidden process, with the application path as
 * its working folder, and logs instead of throwing when it cannot start; the final batch is handed
 * to ExecuteFinalBatchProcess.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace TellaDor
{
    /// <summary>
    /// The batch files of the installation run at the session's start (SessionBatch.bat) and at its end (FinalBatch.bat).
    /// </summary>
    public static class SMKsessionBatch
    {
        public static void RunSessionBatch()
        {
            try
            {
                // The process is not waited on, so the method returns once it starts; the path is
                // joined by plain concatenation, so the application path must end with a
                // separator.
                Process.Start(new ProcessStartInfo()
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    WorkingDirectory = FileNames.GetApplicationPath(),
                    FileName = FileNames.GetApplicationPath() + "SessionBatch.bat",
                    Arguments = "",
                });

                Debug.Log(">>Proceso session batch");
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                Debug.LogError("SMKsessionBatch ERROR: Proceso sessionBatch no ejecutado\n");
            }
        }

        public static void RunFinalBatch()
        {
            ExecuteFinalBatchProcess.Run();
        }
    }
}
