/*
 * Captures the transform of the CameraPivotDescritor child. After the forced first record, a frame
 * is written only when pivot.HasMoved() returns true, and each frame is a fresh
 * ReplayTransformData snapshot of the pivot.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the camera pivot of the vehicle (the driver's head, moved by its joint).
    /// </summary>
    public class ReplayCameraPivotRecorder : ReplayBaseRecorder
    {
        private Transform pivot;
        private ReplayTransformData data;

        public override RecorderID ID => RecorderID.CAMERAPIVOT;

        protected override void Init()
        {
            pivot = GetComponentInChildren<CameraPivotDescritor>().transform;
            data = new ReplayTransformData(pivot);
        }

        protected override void WriteDefaultData()
        {
        }

        /// <summary>
        /// A new snapshot is built at call time rather than reusing the one made in Init, so the
        /// values written are the pivot's current ones.
        /// </summary>
        protected override void DoRecord()
        {
            data = new ReplayTransformData(pivot);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return pivot.HasMoved();
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponentInChildren<CameraPivotDescritor>());
        }

        /// <summary>
        /// Checks every second frame and starts with a 2000 KB stream buffer.
        /// </summary>
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            MemoryReservationInKiloBytes = 2000;
        }
    }
}
