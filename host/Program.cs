// The host program's entry point: starts TellaDor as the Unity player would, then runs the player loop.
//   dotnet run --project host -- [--frames N]      (N frames of 1/60 s, paced in real time; default 600)
//                                [--performance-debugger]   (with the performance debugger in the exercises, as a
//                                                            developer adds it)
//   dotnet run --project host -- --encrypt-data    (writes each data/**/X.xml that the program reads encrypted
//                                                   from its plain source X.plain.xml, with the project's Encryption)
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace TellaDor.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "--encrypt-data") >= 0)
            {
                return EncryptData(TellaDorHost.FindDataFolder());
            }

            var frames = 600;
            for (var i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--frames")
                {
                    frames = int.Parse(args[i + 1]);
                }
            }

            TellaDorHost.Start(TellaDorHost.FindDataFolder());
            if (Array.IndexOf(args, "--performance-debugger") >= 0)
            {
                PerceptionCullingTools.PerformanceDebugger = true;
            }

            var clock = Stopwatch.StartNew();
            for (var frame = 0; frame < frames && !UnityHost.QuitRequested; frame++)
            {
                UnityHost.Frame();
                var ahead = (frame + 1) * UnityHost.DefaultDeltaTime - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
            Application.Quit();
            return 0;
        }

        private static int EncryptData(string dataFolder)
        {
            foreach (var plain in Directory.GetFiles(dataFolder, "*.plain.xml", SearchOption.AllDirectories))
            {
                var encrypted = plain.Substring(0, plain.Length - ".plain.xml".Length) + ".xml";
                if (!Encryption.CreateEncryptedFile(plain, encrypted))
                {
                    return 1;
                }
                Console.WriteLine(encrypted);
            }
            return 0;
        }
    }
}
