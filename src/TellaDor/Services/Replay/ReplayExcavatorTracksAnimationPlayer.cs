/*
 * Replays the excavator's two track Animators by setting each layer's normalized time on every
 * frame. Their speed is set to zero so they hold the recorded position instead of advancing on
 * their own. The header gives the layer counts of the left and right tracks, and each frame stores
 * the left layers first, then the right.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorTracksAnimationPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData>
    {
        private Animator _leftTrack;
        private Animator _rightTrack;
        private int _leftLayers;
        private int _rightLayers;

        public override void InitPlayer()
        {
            TracksDescriptor descriptor = GetComponent<TracksDescriptor>();
            _leftTrack = descriptor.leftTrack;
            _rightTrack = descriptor.rightTrack;
            AnimatorUtils.InitAnimatorWithoutWarnings(_leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_rightTrack);
            _leftTrack.speed = 0;
            _rightTrack.speed = 0;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _leftLayers = reader.ReadInt16();
            _rightLayers = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Holds one value per layer of both tracks; for example, 2 left and 3 right layers
                // give 5 values.
                ReplayMultipleAnimationFloatData data = new ReplayMultipleAnimationFloatData(_leftLayers + _rightLayers);
                data.Read(reader);
                RecordData.Add(frame, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleAnimationFloatData data = RecordData.Get(index);

            for (int layer = 0; layer < _leftLayers; layer++)
            {
                _leftTrack.Play(_leftTrack.GetCurrentAnimatorStateInfo(layer).shortNameHash, layer, data.Status[layer]);
            }
            for (int layer = 0; layer < _rightLayers; layer++)
            {
                // Right layers are offset by the left count: with 2 left layers, right layer 1
                // reads Status[3].
                _rightTrack.Play(_rightTrack.GetCurrentAnimatorStateInfo(layer).shortNameHash, layer, data.Status[_leftLayers + layer]);
            }
        }
    }
}
