/*
 * Loads bus stop action codes as plain enum entries with no default data. Play only fetches the
 * recorded entry for the given index.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        public override void InitPlayer()
        { }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // no default data
        }

        public override void Play(int index)
        {
            ReplayEnumData data = RecordData.Get(index);
        }
    }
}
