/*
 * Rebuilds the recorder's transform list in the same order, so entry i of each recorded frame
 * applies to the same part. LoadDefaultData reads the part count from the header, and each frame
 * is read as that many transforms. Play sets world position and Euler angles on the first _length
 * parts.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays back the dump body of a dumper as ReplayDumperRecorder recorded it: its axis and the telescopic cylinder
    /// (axis, pistons, link).
    /// </summary>
    public class ReplayDumperPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> _dumperComponents = new List<Transform>();

        private int _length;

        public override void InitPlayer()
        {
            DumperDescriptor descriptor = GetComponent<DumperDescriptor>();

            // The order here must match ReplayDumperRecorder.Init: dump axis, cylinder axis, each
            // piston, then the link. With three pistons that makes six entries.
            _dumperComponents.Add(descriptor.dumpAxis);
            _dumperComponents.Add(descriptor.telescopicCylinder.axis);
            foreach (var piston in descriptor.telescopicCylinder.pistons)
            {
                _dumperComponents.Add(piston.t);
            }
            _dumperComponents.Add(descriptor.telescopicCylinder.link);
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // The loop runs on the recorded count, so the descriptor must supply at least that
            // many parts.
            for (int i = 0; i < _length; i++)
            {
                _dumperComponents[i].position = data.Transforms[i].Position;
                _dumperComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int position = reader.ReadInt32(); position != -1; position = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
                data.Read(reader);
                RecordData.Add(position, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _dumperComponents.Clear();
            _dumperComponents = null;
        }
    }
}
