/*
 * Dialog result codes; cancel is zero, so a default value means cancel.
 */
namespace TellaDor.HUD
{
    public enum DIALOG_SIGNAL
    {
        CANCEL = 0,
        ACCEPT = 1
    }
}
