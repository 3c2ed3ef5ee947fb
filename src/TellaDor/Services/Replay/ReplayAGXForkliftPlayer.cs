/*
 * Plays back the forklift mast. InitPlayer takes the two animators from the AGXForkliftDescriptor,
 * silences their warnings and sets their speed to 0. LoadData fills the timeline with
 * frame-indexed pairs of normalized times. Play seeks each animator's current layer-0 state to the
 * time recorded for that frame.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayAGXForkliftPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData>
    {
        /// <summary>
        /// Index 0 is the mast and index 1 the mast hydraulics, the same order the recorder uses to
        /// build each pair.
        /// </summary>
        private const int AnimatorsCount = 2;

        private Animator _mast;
        private Animator _mastHydraulics;

        public override void InitPlayer()
        {
            AGXForkliftDescriptor descriptor = GetComponent<AGXForkliftDescriptor>();
            _mast = descriptor.MastAnimatorController;
            _mastHydraulics = descriptor.MastHydraulicsAnimatorController;
            AnimatorUtils.InitAnimatorWithoutWarnings(_mast);
            AnimatorUtils.InitAnimatorWithoutWarnings(_mastHydraulics);
            // With speed 0 the animators do not advance on their own; they stay at whatever time
            // Play last set.
            _mast.speed = 0;
            _mastHydraulics.speed = 0;
        }

        /// <summary>
        /// The recorder writes no default data, so nothing is read here. The two must stay in step.
        /// </summary>
        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // The stream holds an int frame index followed by that frame's data, repeated until a
            // frame index of -1.
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                ReplayMultipleAnimationFloatData data = new ReplayMultipleAnimationFloatData(AnimatorsCount);
                data.Read(reader);
                RecordData.Add(frame, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleAnimationFloatData data = RecordData.Get(index);
            // Replays the state the animator is in now at the recorded normalized time. Which
            // state was playing is not stored, only its time.
            _mast.Play(_mast.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, data.Status[0]);
            _mastHydraulics.Play(_mastHydraulics.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, data.Status[1]);
        }
    }
}
