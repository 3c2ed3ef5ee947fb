namespace TellaDor.HUD
{
    /// <summary>
    /// Buttons of a popup. Their names are the popup's button signals (PopUpData.POPUP_ACCEPT, PopUpData.POPUP_CANCEL),
    /// e.g. for IPopupData.defaultButtonSignal.
    /// </summary>
    public enum BUTTONS
    {
        ACCEPT,
        CANCEL
    }
}
