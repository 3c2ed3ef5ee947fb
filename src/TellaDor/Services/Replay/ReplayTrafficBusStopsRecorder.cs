/*
 * Records traffic bus stop actions through a queue of enum codes. Init queues one None entry, each
 * SaveStatus call queues one action, and each record pass writes one queued entry while any
 * remain. No None marker follows an action here, so one action yields one entry.
 */
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsRecorder : ReplayBaseRecorder
    {
        Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();
        public override RecorderID ID { get { return RecorderID.TRAFFIC_BUSSTOPS; } }

        protected override void Init()
        {
            // Gives the first record pass a None entry to write.
            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.None);
        }

        protected override void WriteDefaultData()
        {
            //no default data
        }

        protected override void DoRecord()
        {
            // Dequeue throws on an empty queue, and HasToRecord reports true only while entries
            // remain.
            statusToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return statusToSave.Count > 0;
        }

        protected override void Dispose()
        {
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        void OnFill()
        {
            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.Fill);
        }

        void OnRelease()
        {
            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.Release);
        }

        void SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions action)
        {
            statusToSave.Enqueue(new ReplayEnumData((short)action));
        }
    }
}
