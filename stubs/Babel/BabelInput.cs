// Stand-in for BabelInput (the maker's Babel library): a plain stand-in for the Babel board. Exists and
// InitBabel answer what the host set in BabelDevice.Connected; initStatusCode is 0 once the board is found,
// -1 when it is not; SetButtonValue records the signal's value. The board's signals: the force feedback's, and the
// telemetry channels that it takes, named as the telemetry file's headers (TelemetryData.ToBabelSignal parses them).
public enum BabelSignal
{
    WheelVibration,
    GearVibration,
    BrakeVibration,
    ClutchVibration,
    RPMVibration,
    GearLock,
    Speed,
    MotorRotation,
    GearShift
}

public static class BabelInput
{
    public static int initStatusCode = -1;

    public static bool Exists()
    {
        initStatusCode = BabelDevice.Connected ? 0 : -1;
        return BabelDevice.Connected;
    }

    public static bool InitBabel()
    {
        BabelDevice.Record("InitBabel");
        return Exists();
    }

    public static void SetButtonValue(BabelSignal signal, float value)
    {
        BabelDevice.Record("SetButtonValue", signal, value);
        BabelDevice.Values[signal] = value;
    }
}
