namespace TellaDor.HUD
{
    /// <summary>
    /// A plain screen of the menus (login, configuration, exercise selection ...): its descriptors get their
    /// components, which it shows and hides with it, on the main monitor.
    /// </summary>
    public class HScreen : AbstractHScreen
    {
    }
}
