/*
 * Samples the normalized time of every animator layer of the left and right tracks, and writes the
 * sample to the replay whenever it differs from the last one written. Init reads both animators
 * from the TracksDescriptor and takes a first sample, which gives HasToRecord a baseline to
 * compare with. The default data writes the two layer counts as shorts, which shows how the flat
 * list of times splits between the two tracks.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the tracks animation of a tracked machine: the normalized time of every layer of the left and right track animators.
    /// </summary>
    public class ReplayExcavatorTracksAnimationRecorder : ReplayBaseRecorder
    {
        private Animator _leftTrack;
        private Animator _rightTrack;
        private ReplayMultipleAnimationFloatData _currentStatus;

        public override RecorderID ID => RecorderID.EXCAVTRACKS;

        protected override void Init()
        {
            TracksDescriptor descriptor = GetComponent<TracksDescriptor>();
            _leftTrack = descriptor.leftTrack;
            _rightTrack = descriptor.rightTrack;
            AnimatorUtils.InitAnimatorWithoutWarnings(_leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_rightTrack);
            // Seeds the baseline that HasToRecord compares with before any frame is written.
            _currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)_leftTrack.layerCount);
            Writer.Write((short)_rightTrack.layerCount);
        }

        protected override void DoRecord()
        {
            _currentStatus = GetAnimatorStatus();
            _currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A frame is recorded only on change: a sample equal to the last written one produces
            // nothing.
            return !_currentStatus.Equals(GetAnimatorStatus());
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<TracksDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }

        private ReplayMultipleAnimationFloatData GetAnimatorStatus()
        {
            // Left layers come first, then right layers. With 2 left layers and 1 right layer the
            // list is [L0, L1, R0], the order the written data keeps.
            List<float> times = new List<float>(_leftTrack.layerCount + _rightTrack.layerCount);
            for (int layer = 0; layer < _leftTrack.layerCount; layer++)
            {
                times.Add(_leftTrack.GetCurrentAnimatorStateInfo(layer).normalizedTime);
            }
            for (int layer = 0; layer < _rightTrack.layerCount; layer++)
            {
                times.Add(_rightTrack.GetCurrentAnimatorStateInfo(layer).normalizedTime);
            }
            return new ReplayMultipleAnimationFloatData(times);
        }
    }
}
