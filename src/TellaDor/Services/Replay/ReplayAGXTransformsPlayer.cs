/*
 * Plays back the transforms listed by AGXMultipleTransformsDescriptor. LoadDefaultData reads how
 * many transforms were recorded. LoadData builds a frame of that size for each recorded index
 * until -1 and completes the timeline. Play copies each element's position and Euler rotation onto
 * the transform with the same index.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayAGXTransformsPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        /// <summary>
        /// A copy of the descriptor's list. Index i must match index i in the recorder's list.
        /// </summary>
        private List<Transform> _transforms;
        private int _length;

        public override void InitPlayer()
        {
            _transforms = new List<Transform>(GetComponent<AGXMultipleTransformsDescriptor>().Transforms);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The recorder writes this count as a short, and it comes before any frame in the
            // stream.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Pre-sized with _length elements so Read takes exactly that many from the stream.
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // Loops over the recorded count, so the descriptor's list must hold at least _length
            // transforms.
            for (int i = 0; i < _length; i++)
            {
                _transforms[i].position = data.Transforms[i].Position;
                // Rotation is stored as Euler angles and applied in world space, like the
                // position.
                _transforms[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        protected override void DoDestroy()
        {
            _transforms.Clear();
            _transforms = null;
        }
    }
}
