/*
 * Records the base layer's normalized time for objects tagged Bike that have an Animator among
 * their children. After the forced first record, a value is written only when MathUtils.AreEquals
 * says it differs from the last value written, checked every tenth frame.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records where the cyclist's animation is (normalized time of the state its base layer plays).
    /// </summary>
    public class ReplayCyclistAnimationRecorder : ReplayBaseRecorder
    {
        private Animator animator;
        private ReplayAnimationFloatData currentStatus;

        public override RecorderID ID => RecorderID.BICYANIM;

        protected override void Init()
        {
            animator = GetComponentInChildren<Animator>();
            // The Animator is initialized through AnimatorUtils before its state info is read
            // below.
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
            currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Compares against the value DoRecord last wrote, not against the previous check, so
            // slow drift still triggers a record once AreEquals stops holding.
            return !MathUtils.AreEquals(currentStatus.Value, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }

        public override bool ShouldAddRecorder()
        {
            return MultiTagUtils.HasTag(gameObject, Tags.Bike) && ObjectUtil.IsNotNull(GetComponentInChildren<Animator>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }

        private ReplayAnimationFloatData GetAnimatorStatus()
        {
            return new ReplayAnimationFloatData(animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
    }
}
