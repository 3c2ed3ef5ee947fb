using System;
using System.IO;
using System.Linq;
using TellaDor.Host;
using UnityEngine;

namespace TellaDor.Tests
{
    // The test assembly run as a program (dotnet TellaDor.Tests.dll restart <starts file> <data folder>), for the menu's restart
    // (SessionFsmsTests), which starts the running process again: each start writes its command line into the starts
    // file; the first, behind the checks, logs in and restarts from the main menu; the second stops there.
    public static class TestPrograms
    {
        // `dotnet TellaDor.Tests.dll restart ...` runs RestartedProgram, `... simulator ...` TwoProgramsTests' SecondProgram.
        public static int Main(string[] args)
        {
            // Any first argument other than "restart" runs SecondProgram; the remaining arguments
            // are passed on.
            return args[0] == "restart" ? RestartedProgram.Run(args.Skip(1).ToArray()) : SecondProgram.Run(args.Skip(1).ToArray());
        }
    }

    public static class RestartedProgram
    {
        public static int Run(string[] args)
        {
            // The first start writes one line, so the starts file's line count tells a start from
            // a restart.
            File.AppendAllLines(args[0], new[] { string.Join(" ", Environment.GetCommandLineArgs()) });
            if (File.ReadAllLines(args[0]).Length > 1)
            {
                // The restarted process stops here with success, without logging in again.
                return 0;
            }
            // args[1] is the data folder.
            using (var program = new RunningProgram(true, args[1]))
            {
                program.LogIn();
                program.ProductFsm.SendEvent("Restart");
                UnityHost.RunUntil(() => UnityHost.QuitRequested, 600);
                // The exit code is 0 only if the quit was logged.
                return program.Log.Contains("AppQuit Quitting application") ? 0 : 1;
            }
        }
    }
}
