/*
 * Plays back wheel loader arm, bucket, steering and cylinder motion by setting the world position
 * and Euler angles of a fixed list of descriptor transforms for each frame. The transform count
 * comes from the file, frame data is read as keyframes until -1, and the collection expands those
 * keyframes into a full timeline.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayWheelLoaderPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> _wheelLoaderComponents = new List<Transform>();

        private int _length;

        /// <summary>
        /// The order of these thirteen additions decides which transform is driven by index i of
        /// every frame's data.
        /// </summary>
        public override void InitPlayer()
        {
            WheelLoaderDescriptor descriptor = GetComponent<WheelLoaderDescriptor>();

            _wheelLoaderComponents.Add(descriptor.boomAxis);
            _wheelLoaderComponents.Add(descriptor.bucketAxis);
            _wheelLoaderComponents.Add(descriptor.steeringAxis);

            _wheelLoaderComponents.Add(descriptor.bellcrank.axis);
            _wheelLoaderComponents.Add(descriptor.bellcrank.front);
            _wheelLoaderComponents.Add(descriptor.bellcrank.bucketAxis);
            _wheelLoaderComponents.Add(descriptor.bellcrank.bucketLink);

            _wheelLoaderComponents.Add(descriptor.boomCylinder.axis);
            _wheelLoaderComponents.Add(descriptor.boomCylinder.link);
            _wheelLoaderComponents.Add(descriptor.boomCylinder.piston);

            _wheelLoaderComponents.Add(descriptor.bucketCylinder.axis);
            _wheelLoaderComponents.Add(descriptor.bucketCylinder.piston);
            _wheelLoaderComponents.Add(descriptor.bucketCylinder.link);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // Only the first _length transforms are set, using the count read from the file.
            for (int i = 0; i < _length; i++)
            {
                _wheelLoaderComponents[i].position = data.Transforms[i].Position;
                _wheelLoaderComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // Each keyframe is a frame index followed by its transforms, and -1 ends the list.
            int position = reader.ReadInt32();

            while (position != -1)
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
                data.Read(reader);

                RecordData.Add(position, data);

                position = reader.ReadInt32();
            }

            // Expands the keyframes into one entry per frame up to lastIndex, so Play can index
            // any frame.
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _wheelLoaderComponents.Clear();
            _wheelLoaderComponents = null;
        }
    }
}
