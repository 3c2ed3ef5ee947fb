/*
 * Drives a pedestrian's animator during replay with three recorded floats: speed, angular speed
 * and direction, in that order. LoadData reads the value count and then frame records until the -1
 * marker. Play sets the three parameters from a frame. Pause zeroes them and disables the animator
 * until Unpause enables it again.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPedestrianAnimationPlayer : ReplayBasePlayer<ReplayMultipleFloatData>
    {

        private Animator animator;
        /// <summary>
        /// This is read from the header to size each frame, but Play itself uses only indices 0 to
        /// 2.
        /// </summary>
        private int length;

        public override void InitPlayer()
        {
            animator = GetComponent<Animator>();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            int frame = -1;
            while ((frame = reader.ReadInt32()) != -1)
            {
                ReplayMultipleFloatData data = new ReplayMultipleFloatData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleFloatData data = RecordData.Get(index);
            // The indices follow the order built by
            // ReplayPedestrianAnimationRecorder.GetAnimatorStatus.
            animator.SetFloat(ReplayPedestrianUtils.SpeedId, data.Status[0]);
            animator.SetFloat(ReplayPedestrianUtils.AngularSpeedId, data.Status[1]);
            animator.SetFloat(ReplayPedestrianUtils.DirectionId, data.Status[2]);
        }

        public override void Pause()
        {
            animator.SetFloat(ReplayPedestrianUtils.SpeedId, 0);
            animator.SetFloat(ReplayPedestrianUtils.AngularSpeedId, 0);
            animator.SetFloat(ReplayPedestrianUtils.DirectionId, 0);
            // The parameters are zeroed before the animator is disabled, and the next Play call
            // restores recorded values.
            animator.enabled = false;
        }

        public override void Unpause()
        {
            animator.enabled = true;
        }
        
    }
}
