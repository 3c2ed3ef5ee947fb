/*
 * Defines the short-backed bus stop action codes stored in replay data.
 */
namespace TellaDor.Services.Replay
{
    public  class ReplayTrafficBusStopsCommon
    {
        public enum TrafficActions : short
        {
            Fill,
            Release,
            None
        }
    }
}
