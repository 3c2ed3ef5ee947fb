// Part of the stand-in for the maker's Babel library, not its API: the device's side, set and read by the
// host or a test. Connected says whether a Babel board is plugged in: false by default (no device), or true
// when the environment variable TELLADOR_DEVICES lists "babel" (e.g. TELLADOR_DEVICES=babel,3dof).
// Sent records every command the program sends (one line each); Values keeps the last value of each signal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class BabelDevice
{
    public static bool Connected = (Environment.GetEnvironmentVariable("TELLADOR_DEVICES") ?? string.Empty)
        .Split(',').Any(d => d.Trim().Equals("babel", StringComparison.OrdinalIgnoreCase));

    public static readonly List<string> Sent = new List<string>();

    public static readonly Dictionary<BabelSignal, float> Values = new Dictionary<BabelSignal, float>();

    internal static void Record(string command, params object[] arguments)
    {
        Sent.Add(arguments.Length == 0 ? command : command + " " + string.Join(" ", arguments.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))));
    }
}
