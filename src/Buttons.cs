/// <summary>
/// The buttons of the emergency vehicles' cabin: the Rewired action id of the police siren switch.
/// </summary>
public static class Buttons
{
    public const int SIREN = RewiredActions.Lights_PoliceSiren;
}
