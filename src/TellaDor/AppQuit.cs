using System.Diagnostics;
using System.IO;
using TellaDor.Services;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TellaDor
{
    /// <summary>
    /// Quits the simulator, launching another program (or the simulator again) before it goes.
    /// </summary>
    public static class AppQuit
    {
        private const string logTag = "AppQuit";
        private const float QuitDelay = 0.5f;

        /// <summary>
        /// Folder of the installed application.
        /// </summary>
        public static string AppRoot()
        {
            return FileNames.GetApplicationPath();
        }

        public static void RestartApp(ICoroutineService coroutineService)
        {
            CloseApp(coroutineService, AppRoot(), Process.GetCurrentProcess().MainModule.FileName, string.Empty);
        }

        /// <summary>
        /// Starts the program at path (relative to appRoot) with argument, when there is one, then quits.
        /// </summary>
        public static void CloseApp(ICoroutineService coroutineService, string appRoot, string path, string argument)
        {
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        WorkingDirectory = appRoot,
                        FileName = Path.Combine(appRoot, path),
                        Arguments = argument ?? string.Empty,
                        UseShellExecute = false,
                    });
                }
                catch (System.Exception e)
                {
                    Debug.LogError(logTag + " Can't start " + path + ": " + e.Message);
                }
            }

            Debug.Log(logTag + " Quitting application");
            coroutineService.CallDelayed(QuitDelay, Application.Quit);
        }
    }
}
