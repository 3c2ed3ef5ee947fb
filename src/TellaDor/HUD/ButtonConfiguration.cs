namespace TellaDor.HUD
{
    /// <summary>
    /// The buttons of a popup (PopUpData.buttons): the BUTTON_FLAGS it shows.
    /// </summary>
    public enum ButtonConfiguration
    {
        OK = BUTTON_FLAGS.FLAG_ACCEPT,
        RETRYCANCEL = BUTTON_FLAGS.FLAG_ACCEPT | BUTTON_FLAGS.FLAG_CANCEL
    }
}
