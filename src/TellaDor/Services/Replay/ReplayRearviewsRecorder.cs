/*
 * Records rearview mirror switch events as a queue of enum codes. Init subscribes handlers that
 * turn each left or right on/off event into an action code followed by a None marker. Each record
 * pass writes one queued entry, and HasToRecord stays true while anything is queued, so a burst of
 * events drains one entry per pass. Dispose removes the same two handlers Init added.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsRecorder : ReplayBaseRecorder
    {
        [Inject]
        IRearviewService rearviewService;

        /// <summary>
        /// Pending entries in arrival order, consumed one per DoRecord call.
        /// </summary>
        Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();

        public override RecorderID ID { get { return RecorderID.USERVEHICLE_REARVIEWS; } }

        protected override void Init()
        {
            rearviewService.OnRightSwitched += OnRight;
            rearviewService.OnLeftSwitched += OnLeft;
            // Seeds the queue so that the first two record passes write None.
            SaveStatus(ReplayRearviewsCommon.RearviewActions.None);
        }

        protected override void WriteDefaultData()
        {
            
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
            rearviewService.OnRightSwitched -= OnRight;
            rearviewService.OnLeftSwitched -= OnLeft;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        void OnRight(bool on)
        {
            SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.RightOn : ReplayRearviewsCommon.RearviewActions.RightOff);
        }

        void OnLeft(bool on)
        {
            SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.LeftOn : ReplayRearviewsCommon.RearviewActions.LeftOff);
        }

        void SaveStatus(ReplayRearviewsCommon.RearviewActions action)
        {
            statusToSave.Enqueue(new ReplayEnumData((short)action));
            // Every action is followed by None, so one switch event yields two entries, e.g.
            // RightOn and then None, written on two successive record passes.
            statusToSave.Enqueue(new ReplayEnumData((short)ReplayRearviewsCommon.RearviewActions.None));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
        }
    }
}
