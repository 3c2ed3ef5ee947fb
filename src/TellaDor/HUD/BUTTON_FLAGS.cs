/*
 * Button flags: zero means none, one accept, two cancel.
 */
namespace TellaDor.HUD
{
    public enum BUTTON_FLAGS
    {
        FLAG_NONE   = 0,
        FLAG_ACCEPT = 1,
        FLAG_CANCEL = 2
    }
}
