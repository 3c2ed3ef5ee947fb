// Part of the stand-in for the maker's 3DOF motion platform library, not its API: the platform's side, set
// and read by the host or a test. Connected says whether a platform is plugged in: false by default (no
// device), or true when the environment variable TELLADOR_DEVICES lists "3dof" (e.g. TELLADOR_DEVICES=babel,3dof).
// Sent records every command the program sends (one line each); Open and Status are the link's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class Platform3DOFDevice
{
    public static bool Connected = (Environment.GetEnvironmentVariable("TELLADOR_DEVICES") ?? string.Empty)
        .Split(',').Any(d => d.Trim().Equals("3dof", StringComparison.OrdinalIgnoreCase));

    public static readonly List<string> Sent = new List<string>();

    public static bool Open { get; internal set; }

    // The last command the open platform took (1 starts it); 0 while closed.
    public static int Status { get; internal set; }

    internal static void Record(string command, params object[] arguments)
    {
        Sent.Add(arguments.Length == 0 ? command : command + " " + string.Join(" ", arguments.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))));
    }
}
