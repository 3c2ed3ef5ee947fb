/*
 * Replays the cyclist animation by jumping the base layer's current state to the recorded
 * normalized time on each Play. Pause disables the Animator and Unpause enables it again.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCyclistAnimationPlayer : ReplayBasePlayer<ReplayAnimationFloatData>
    {
        private Animator animator;

        public override void InitPlayer()
        {
            animator = GetComponentInChildren<Animator>();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            ReplayAnimationFloatData data = RecordData.Get(index);
            // This uses whatever state the base layer is in now, so only the position within that
            // state is restored.
            animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, data.Value);
        }

        public override void Pause()
        {
            animator.enabled = false;
        }

        public override void Unpause()
        {
            animator.enabled = true;
        }
    }
}
