/*
 * Names a button's position in a sequence: first, last, middle or alone.
 */
namespace TellaDor.HUD
{
    public enum BUTTON_POSITION_SPRITE
    {
        FIRST   = 0,
        LAST    = 1,
        MIDDLE  = 2,
        ALONE   = 3
    }
}
