/*
 * Records the Stop flag of a CrossingEntityMovement as a ReplayBoolData. After the forced first
 * record, a frame is written only when the flag differs from the last value written.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records whether a crossing entity (pedestrian, animal, bicycle ...) is stopped (it hit the user vehicle).
    /// </summary>
    public class ReplayCrossingEntityRecorder : ReplayBaseRecorder
    {
        private CrossingEntityMovement movement;
        private ReplayBoolData currentStatus;

        public override RecorderID ID => RecorderID.XENTITY;

        protected override void Init()
        {
            movement = GetComponent<CrossingEntityMovement>();
            // Seeds the comparison value; the forced first record replaces it with a fresh read.
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentStatus = GetCurrentStatus();
            currentStatus.Write(Writer);
        }

        /// <summary>
        /// Compares against the value DoRecord last wrote. With Rate 5, a change is caught at the
        /// next checked frame: for example, a flip at frame 7 is written at frame 10.
        /// </summary>
        protected override bool HasToRecord()
        {
            return !currentStatus.Equals(GetCurrentStatus());
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CrossingEntityMovement>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 5;
        }

        private ReplayBoolData GetCurrentStatus()
        {
            return new ReplayBoolData(movement.Stop);
        }
    }
}
