/*
 * Defines the short-backed rearview action codes that rearview replay entries store.
 */
namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsCommon
    {
        public enum RearviewActions : short
        {
            RightOn,
            RightOff,
            LeftOn,
            LeftOff,
            None
        }
    }
}
