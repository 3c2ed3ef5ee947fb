/*
 * Records the forklift mast when it moves. Init finds the descriptor, silences both animators and
 * takes a first snapshot as the baseline. HasToRecord compares a fresh snapshot with that
 * baseline. DoRecord takes a new snapshot, writes it and makes it the new baseline, so only
 * changes are stored. The check runs every 4 frames, per Rate.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the mast of an AGX forklift: the normalized time of the mast and mast hydraulics animations.
    /// </summary>
    public class ReplayAGXForkliftRecorder : ReplayBaseRecorder
    {
        private AGXForkliftDescriptor _descriptor;
        /// <summary>
        /// The last snapshot written, or the one taken in Init before anything is written.
        /// </summary>
        private ReplayMultipleAnimationFloatData _currentStatus;

        public override RecorderID ID => RecorderID.UVFORKLIFT;

        protected override void Init()
        {
            _descriptor = GetComponent<AGXForkliftDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.MastAnimatorController);
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.MastHydraulicsAnimatorController);
            _currentStatus = GetAnimatorStatus();
        }

        /// <summary>
        /// Nothing is written as default data, which matches the player's empty LoadDefaultData.
        /// </summary>
        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            _currentStatus = GetAnimatorStatus();
            _currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Any difference from the last written snapshot, as judged by Equals, triggers a
            // record.
            return !_currentStatus.Equals(GetAnimatorStatus());
        }

        public override bool ShouldAddRecorder()
        {
            // The recorder is added only to objects that carry an AGXForkliftDescriptor.
            return ObjectUtil.IsNotNull(GetComponent<AGXForkliftDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 4;
            MemoryReservationInKiloBytes = 500;
        }

        private ReplayMultipleAnimationFloatData GetAnimatorStatus()
        {
            // The mast comes first and the hydraulics second, matching the player's Status[0] and
            // Status[1]. Only layer 0 is read.
            return new ReplayMultipleAnimationFloatData(
                _descriptor.MastAnimatorController.GetCurrentAnimatorStateInfo(0).normalizedTime,
                _descriptor.MastHydraulicsAnimatorController.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
    }
}
