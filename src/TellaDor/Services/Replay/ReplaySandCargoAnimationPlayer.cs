/*
 * Replays the sand cargo animation by jumping the descriptor's animator to the recorded normalized
 * time of the Cargo state on layer 0 for each played index. InitPlayer fetches the descriptor that
 * Play, Pause and Unpause use, so it has to run before them. Pausing disables the animator so that
 * it stops advancing on its own between played frames.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;

namespace TellaDor.Services.Replay
{
    public class ReplaySandCargoAnimationPlayer : ReplayBasePlayer<ReplayAnimationFloatData>
    {
        private SandCargoDescriptor _descriptor;

        public override void InitPlayer()
        {
            _descriptor = GetComponent<SandCargoDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.SandAnimator);
        }

        public override void Play(int index)
        {
            ReplayAnimationFloatData data = RecordData.Get(index);
            // Value is a normalized time, so for example 0.5 jumps to the middle of the Cargo
            // state on layer 0.
            _descriptor.SandAnimator.Play("Cargo", 0, data.Value);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            //no default data
        }

        public override void Pause()
        {
            _descriptor.SandAnimator.enabled = false;
        }

        public override void Unpause()
        {
            _descriptor.SandAnimator.enabled = true;
        }

        protected override void DoDestroy()
        {
            if (_descriptor != null) { _descriptor.SandAnimator = null; }
            base.DoDestroy();
        }
    }
}
