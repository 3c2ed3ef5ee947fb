/*
 * Records, every 2 frames, the positions and rotations of the transforms listed by
 * AGXMultipleTransformsDescriptor. The list count is written once as default data. After that,
 * each record is a fresh snapshot of all transforms in list order, written only when HasToRecord
 * reports movement.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the transforms that AGX solves together (AGXMultipleTransformsDescriptor).
    /// </summary>
    public class ReplayAGXTransformsRecorder : ReplayBaseRecorder
    {
        private List<Transform> _transforms;
        private ReplayMultipleTransformData _data;

        public override RecorderID ID => RecorderID.AGXTRANSFORMS;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<AGXMultipleTransformsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            MemoryReservationInKiloBytes = 2000;
        }

        protected override void WriteDefaultData()
        {
            // Written as a short; the player reads it back with ReadInt16 before the frames.
            Writer.Write((short)_transforms.Count);
        }

        protected override void Init()
        {
            _transforms = new List<Transform>(GetComponent<AGXMultipleTransformsDescriptor>().Transforms);
            // Initial snapshot taken before any frame is recorded.
            _data = new ReplayMultipleTransformData(_transforms);
        }

        protected override void DoRecord()
        {
            // A new snapshot is built each time, so the written values are the transforms' state
            // at this frame.
            _data = new ReplayMultipleTransformData(_transforms);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return _transforms.AnyHasMoved();
        }
    }
}
