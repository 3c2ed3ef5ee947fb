/*
 * Replays whether a crossing entity is stopped by setting its CrossingEntityMovement.Stop flag on
 * each frame. Its animator runs only while the entity moves and playback is not paused.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayCrossingEntityPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        private CrossingEntityMovement movement;
        private bool paused;

        public override void InitPlayer()
        {
            movement = GetComponent<CrossingEntityMovement>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            bool stopped = RecordData.Get(index).Status;
            movement.Stop = stopped;
            // Both conditions gate the animator: a stopped entity stays frozen, and a paused
            // replay stays frozen even while the entity moves.
            SetAnimation(!stopped && !paused);
        }

        public override void Pause()
        {
            paused = true;
            SetAnimation(false);
        }

        public override void Unpause()
        {
            paused = false;
            // This uses the Stop flag set by the last Play, so unpausing a stopped entity leaves
            // its animator off.
            SetAnimation(!movement.Stop);
        }

        private void SetAnimation(bool animate)
        {
            if (ObjectUtil.IsNotNull(movement.Animator))
            {
                movement.Animator.enabled = animate;
            }
        }
    }
}
