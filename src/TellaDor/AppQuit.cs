using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// Starts the simulator again with the command line that started it, then quits. The command line's first
        /// argument is the program: the process's own file (or its launcher of the same name) runs it alone, a runtime
        /// host (dotnet) needs it among the arguments.
        /// </summary>
        public static void RestartApp(ICoroutineService coroutineService)
        {
            string process = Process.GetCurrentProcess().MainModule.FileName;
            string[] commandLine = Environment.GetCommandLineArgs();
            ProcessStartInfo start = new ProcessStartInfo(process) { WorkingDirectory = AppRoot(), UseShellExecute = false };
            bool runsItself = Path.GetFileNameWithoutExtension(process) == Path.GetFileNameWithoutExtension(commandLine[0]);
            foreach (string argument in runsItself ? commandLine.Skip(1) : commandLine)
            {
                start.ArgumentList.Add(argument);
            }
            Quit(coroutineService, start);
        }

        /// <summary>
        /// Starts the program at path (relative to appRoot) with argument, when there is one, then quits.
        /// </summary>
        public static void CloseApp(ICoroutineService coroutineService, string appRoot, string path, string argument)
        {
            Quit(coroutineService, string.IsNullOrEmpty(path) ? null : new ProcessStartInfo()
            {
                WorkingDirectory = appRoot,
                FileName = Path.Combine(appRoot, path),
                Arguments = argument ?? string.Empty,
                UseShellExecute = false,
            });
        }

        private static void Quit(ICoroutineService coroutineService, ProcessStartInfo start)
        {
            if (start != null)
            {
                try
                {
                    Process.Start(start);
                }
                catch (Exception e)
                {
                    Debug.LogError(logTag + " Can't start " + start.FileName + ": " + e.Message);
                }
            }

            Debug.Log(logTag + " Quitting application");
            coroutineService.CallDelayed(QuitDelay, Application.Quit);
        }
    }
}
