/*
 * Records a quaternion per frame in eight bytes by storing each component as a 16-bit integer in
 * hundredths.
 */
using System.IO;
using UnityEngine;

using static UnityEngine.Quaternion;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayRotationData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public Quaternion Rotation { get; set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayRotationData() { }

        public ReplayRotationData(Transform transform)
        {
            // Captures localRotation, which is relative to the parent, not the world rotation.
            Rotation = transform.localRotation;
        }

        public ReplayRotationData(Quaternion rotation)
        {
            Rotation = rotation;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // Dividing by 100 reverses Write's scaling; the rebuilt quaternion is used as read,
            // without renormalising.
            float x = reader.ReadInt16() / 100.0f;
            float y = reader.ReadInt16() / 100.0f;
            float z = reader.ReadInt16() / 100.0f;
            float w = reader.ReadInt16() / 100.0f;

            Rotation = new Quaternion(x, y, z, w);
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            // The cast truncates toward zero and keeps two decimals: 0.7071 becomes 70 and reads
            // back as 0.70. Unit quaternion components stay within -1 and 1, far inside the short
            // range.
            writer.Write((short)(Rotation.x * 100.0f));
            writer.Write((short)(Rotation.y * 100.0f));
            writer.Write((short)(Rotation.z * 100.0f));
            writer.Write((short)(Rotation.w * 100.0f));
        }

        public override bool Equals(object obj)
        {
            ReplayRotationData replayRotationData = obj as ReplayRotationData;
            
            // Uses Quaternion's own inequality operator; obj must be a non-null
            // ReplayRotationData.
            if (replayRotationData.Rotation != Rotation)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
