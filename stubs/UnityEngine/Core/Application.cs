// Stand-in for UnityEngine.Application (Unity engine): the data folder (set by the host), the product's
// names, the platform, the log event and Quit, which ends the host's player loop.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Answers fixed values where Unity queries the running player: platform is always LinuxPlayer,
    /// isEditor false, isPlaying and isFocused true, whatever the host runs on or its focus.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum SystemLanguage
    {
        English = 10,
        Portuguese = 28,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string dataPathValue = Path.Combine(Directory.GetCurrentDirectory(), "Data");

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        public static string dataPath
        {
            get { return dataPathValue; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPathValue, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Path.GetTempPath(), productName); }
        }

        // The player's product name: the host sets it.
        public static string productName { get; set; } = "";
        public static string version { get; set; } = "1.0";
        public static string unityVersion
        {
            get { return "2019.4"; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        // The Unity editor's Pro skin licence: this stand-in is no Unity Pro editor.
        public static bool HasProLicense()
        {
            return false;
        }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return SceneManagement.SceneManager.HasScene(levelName);
        }

        public static void Quit()
        {
            Quit(0);
        }

        /// <summary>
        /// exitCode is ignored here, though Unity returns it as the player's exit code on desktop
        /// platforms.
        /// </summary>
        public static void Quit(int exitCode)
        {
            quitting?.Invoke();
            UnityHost.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }
}
