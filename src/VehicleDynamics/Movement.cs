namespace VehicleDynamics
{
    /// <summary>
    /// Last movement of a fork, by its input: lift up or down, side shift right or left, tilt down or up.
    /// </summary>
    public enum Movement
    {
        UP,
        DOWN,
        R,
        L,
        PITCH_DOWN,
        PITCH_UP
    }
}
