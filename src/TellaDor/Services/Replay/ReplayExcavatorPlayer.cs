/*
 * Rebuilds the excavator's parts in the recorder's order and writes each recorded frame back onto
 * them. LoadDefaultData reads the part count, and every frame is read as that many transforms.
 * Play sets world position and Euler angles on the first _length parts, so entry i of a frame
 * lands on list entry i.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays back the arm of an excavator as ReplayExcavatorRecorder recorded it: swing, boom, stick and bucket axes,
    /// their cylinders and the bellcrank.
    /// </summary>
    public class ReplayExcavatorPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> _excavatorComponents = new List<Transform>();

        private int _length;

        public override void InitPlayer()
        {
            // The list holds seventeen parts: four axes, three entries for each of the three
            // cylinders, and four for the bellcrank. The order must match
            // ReplayExcavatorRecorder.Init.
            ExcavatorDescriptor descriptor = GetComponent<ExcavatorDescriptor>();

            _excavatorComponents.Add(descriptor.swingAxis);
            _excavatorComponents.Add(descriptor.boomAxis);
            _excavatorComponents.Add(descriptor.stickAxis);
            _excavatorComponents.Add(descriptor.bucketAxis);

            _excavatorComponents.Add(descriptor.boomCylinder.axis);
            _excavatorComponents.Add(descriptor.boomCylinder.piston);
            _excavatorComponents.Add(descriptor.boomCylinder.link);

            _excavatorComponents.Add(descriptor.stickCylinder.axis);
            _excavatorComponents.Add(descriptor.stickCylinder.piston);
            _excavatorComponents.Add(descriptor.stickCylinder.link);

            _excavatorComponents.Add(descriptor.bucketCylinder.axis);
            _excavatorComponents.Add(descriptor.bucketCylinder.piston);
            _excavatorComponents.Add(descriptor.bucketCylinder.link);

            _excavatorComponents.Add(descriptor.bellcrank.axis);
            _excavatorComponents.Add(descriptor.bellcrank.front);
            _excavatorComponents.Add(descriptor.bellcrank.bucketAxis);
            _excavatorComponents.Add(descriptor.bellcrank.bucketLink);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // The loop runs on the count read from the stream, which is seventeen when the
            // recorder built the same list.
            for (int i = 0; i < _length; i++)
            {
                _excavatorComponents[i].position = data.Transforms[i].Position;
                _excavatorComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Read as a short to match the header the recorder writes.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int position = reader.ReadInt32(); position != -1; position = reader.ReadInt32())
            {
                // Frames are sized from _length, so the header must be read before this loop.
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
                data.Read(reader);
                RecordData.Add(position, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _excavatorComponents.Clear();
            _excavatorComponents = null;
        }
    }
}
