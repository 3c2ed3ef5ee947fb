/// <summary>
/// The wiper buttons of the cabin (the three wiper speeds): the Rewired action ids that the wipers audio reads.
/// </summary>
public static class CButtons_POLARIS
{
    public const int WipersSlow = RewiredActions.Vehicle_WiperSlow;
    public const int WipersNormal = RewiredActions.Vehicle_WiperMid;
    public const int WipersFast = RewiredActions.Vehicle_WiperFast;
}
