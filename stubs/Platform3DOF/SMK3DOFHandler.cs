// Stand-in for SMK3DOFHandler (the maker's 3DOF motion platform library): a plain stand-in for the platform.
// Exists answers what the host set in Platform3DOFDevice.Connected; Start3DOF opens the link if the host set Platform3DOFDevice.Connected (1, else 0); a command sent to the
// open platform becomes its status (GetStatus3DOF), so command 1 starts it; Close3DOF closes the link.
// Motion and rumble commands are recorded in Platform3DOFDevice.Sent.
public static class SMK3DOFHandler
{
    public static bool Exists(int platform)
    {
        return Platform3DOFDevice.Connected;
    }

    public static int Start3DOF()
    {
        Platform3DOFDevice.Record("Start3DOF");
        Platform3DOFDevice.Open = Platform3DOFDevice.Connected;
        return Platform3DOFDevice.Open ? 1 : 0;
    }

    public static void SendCommand3DOF(int command, int platform)
    {
        Platform3DOFDevice.Record("SendCommand3DOF", command, platform);
        if (Platform3DOFDevice.Open)
        {
            Platform3DOFDevice.Status = command;
        }
    }

    public static int GetStatus3DOF(int platform)
    {
        return Platform3DOFDevice.Open ? Platform3DOFDevice.Status : 0;
    }

    public static void Close3DOF()
    {
        Platform3DOFDevice.Record("Close3DOF");
        Platform3DOFDevice.Open = false;
        Platform3DOFDevice.Status = 0;
    }

    public static void UpdateMotion3DOF(float roll, float pitch, float accelerationX, float accelerationY, float accelerationZ)
    {
        Platform3DOFDevice.Record("UpdateMotion3DOF", roll, pitch, accelerationX, accelerationY, accelerationZ);
    }

    public static void PlayRumble3DOF(int type, float intensity)
    {
        Platform3DOFDevice.Record("PlayRumble3DOF", type, intensity);
    }

    public static void StopRumble3DOF()
    {
        Platform3DOFDevice.Record("StopRumble3DOF");
    }
}
