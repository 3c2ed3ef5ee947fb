/*
 * Records a pedestrian's speed, angular speed and direction animator parameters whenever any of
 * them changes. The animator is found by walking up from this object's parent and is then cached.
 * GetAnimatorValues reads the three floats, or returns zeros while no animator has been found.
 * HasToRecord compares a fresh read with the last written values, and DoRecord reads again and
 * writes them.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPedestrianAnimationRecorder : ReplayBaseRecorder
    {
        private Animator animator;
        private ReplayMultipleFloatData currentStatus;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.PEDESTRIAN_ANIMATION;
            }
        }

        protected override void Init()
        {
            GetParentAnimator();
            currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData()
        {
            // This is always 3, the number of values GetAnimatorStatus builds.
            Writer.Write((Int16) currentStatus.Status.Count);
        }

        protected override void DoRecord()
        {
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            var animatorValues = GetAnimatorValues();
            // Each float is compared with AreEquals rather than ==.
            return !currentStatus.Status[0].AreEquals(animatorValues.x) ||
                   !currentStatus.Status[1].AreEquals(animatorValues.y) || 
                   !currentStatus.Status[2].AreEquals(animatorValues.z);
        }
        public override bool ShouldAddRecorder()
        {
            // The recorder is chosen by object name alone.
            return gameObject.name.Contains("Pedestrian");
        }
        
        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }

        private ReplayMultipleFloatData GetAnimatorStatus()
        {
            Vector3 values = GetAnimatorValues();
            return new ReplayMultipleFloatData(new List<float>
                {values.x, values.y, values.z});
        }

        private Vector3 GetAnimatorValues()
        {
            // The search is retried on every read until it succeeds, so an Animator that appears
            // on a parent later is still picked up.
            GetParentAnimator();
            if (!ObjectUtil.IsNull(animator))
            {
                return new Vector3(animator.GetFloat(ReplayPedestrianUtils.SpeedId),
                    animator.GetFloat(ReplayPedestrianUtils.AngularSpeedId),
                    animator.GetFloat(ReplayPedestrianUtils.DirectionId));
            }
            return Vector3.zero;
        }

        private void GetParentAnimator()
        {
            // After the first success, the cached animator is reused.
            if(ObjectUtil.IsNotNull(animator))
                return;
            
            Animator animatorComponent;
            var parentTransform = transform;
            do
            {
                // If the root is reached without finding an Animator, animator stays unset and the
                // values fall back to zero.
                if (ObjectUtil.IsNull(parentTransform.parent))
                    return;

                // The search starts at the parent, so an Animator on this object itself is never
                // used. For example, with Root holding the Animator and Child beneath it, a
                // recorder on Child checks Root and stops there.
                parentTransform = parentTransform.parent;

                animatorComponent = parentTransform.GetComponent<Animator>();

            } while (ObjectUtil.IsNull(animatorComponent));

            animator = animatorComponent;
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }
    }
}
