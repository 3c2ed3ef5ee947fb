/*
 * Holds a fixed-length list of recorded flags and serializes them as one byte each in list order,
 * with no count in the stream, so reader and writer must be built with the same length.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleBoolData : ReplayBaseData
    {
        public List<bool> Status { get; private set; }
        private int length;

        public ReplayMultipleBoolData() {}

        /// <summary>
        /// Pre-fills count false entries, because Read overwrites by index and never adds; for
        /// example count 3 gives [false, false, false], and Read then consumes three bytes.
        /// </summary>
        public ReplayMultipleBoolData(int count)
        {
            length = count;
            Status = new List<bool>();
            for(int i = 0; i < length; i++)
            {
                Status.Add(false);
            }
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to that list show up
        /// here.
        /// </summary>
        public ReplayMultipleBoolData(List<bool> status)
        {
            this.Status = status;
            length = status.Count;
        }

        public override void Read(BinaryReader reader)
        {
            for(int i = 0; i < length; i++)
            {
                Status[i] = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
            {
                writer.Write(Status[i]);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleBoolData target = obj as ReplayMultipleBoolData;

            if (ObjectUtil.IsNull(target))
                return false;

            if (target.length != length)
                return false;

            for(int i = 0; i < length; i++)
            {
                if (!target.Status[i].Equals(Status[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Empties and drops the list; the stored length stays as it was.
        /// </summary>
        public override void Clear()
        {
            if (ObjectUtil.IsNull(Status))
                return;

            Status.Clear();
            Status = null;
        }
    }
}
