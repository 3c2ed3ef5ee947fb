// Stand-in for SMKBabel (the maker's Babel library): a plain stand-in for the Babel board's force feedback
// (FFB_*) and motion platform (MP_*) commands; each command is recorded in BabelDevice.Sent.
public static class SMKBabel
{
    public static void FFB_setActive(int active)
    {
        BabelDevice.Record("FFB_setActive", active);
    }

    public static void FFB_setLock(int locked)
    {
        BabelDevice.Record("FFB_setLock", locked);
    }

    public static void FFB_setVehicleStarted(int started)
    {
        BabelDevice.Record("FFB_setVehicleStarted", started);
    }

    public static void FFB_updateWheelParameters(float leftPressure, float rightPressure, float wheelType)
    {
        BabelDevice.Record("FFB_updateWheelParameters", leftPressure, rightPressure, wheelType);
    }

    public static void FFB_updateRoadParameters(float friction, float rugosity)
    {
        BabelDevice.Record("FFB_updateRoadParameters", friction, rugosity);
    }

    public static void FFB_updateDynamicParameters(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
    {
        BabelDevice.Record("FFB_updateDynamicParameters", speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
    }

    public static void MP_sendCommand(int command)
    {
        BabelDevice.Record("MP_sendCommand", command);
    }

    public static void MP_updateDynamicParameters(float pitch, float roll, float longitudinal, float lateral, float vertical)
    {
        BabelDevice.Record("MP_updateDynamicParameters", pitch, roll, longitudinal, lateral, vertical);
    }

    public static void MP_playRumble(int type, float intensity)
    {
        BabelDevice.Record("MP_playRumble", type, intensity);
    }

    public static void MP_stopRumble()
    {
        BabelDevice.Record("MP_stopRumble");
    }
}
