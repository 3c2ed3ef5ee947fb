/*
 * Sprite animation playback modes: play once then stop, loop, or play then reverse.
 */
namespace TellaDor.HUD
{
    public enum ANIM_PLAYBACK_MODE
    {
        PLAY_AND_STOP   = 0,
        PLAY_LOOP       = 1,
        PLAY_AND_REVERSE= 2
    }
}
