/*
 * Keeps a fixed number of ints per frame in a List<int>. length is set at construction, Read
 * overwrites existing slots by index and Write emits length int32 values, so a count of 3 writes
 * 12 bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleIntData : ReplayBaseData
    {
        private int length;

        public List<int> Status { get; private set; }

        public ReplayMultipleIntData()
        {
            // Empty
        }

        public ReplayMultipleIntData(int count)
        {
            length = count;
            // Zero-filled so Read has slots to assign; it never adds items.
            Status = new List<int>(length);

            for (int i = 0; i < length; i++)
            {
                 Status.Add(0);
            }
        }

        /// <summary>
        /// Holds the caller's list itself, so Clear empties that list too and items appended to it
        /// later are not serialized.
        /// </summary>
        public ReplayMultipleIntData(List<int> status)
        {
            Status = status;
            length = status.Count;
        }

        public ReplayMultipleIntData(params int[] values)
        {
            Status = values.ToList();
            length = values.Length;
        }

        public override void Read(BinaryReader reader)
        {
            for(int i = 0; i < length; i++)
            {
                Status[i] = reader.ReadInt32();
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
            ReplayMultipleIntData replayMultipleIntData = obj as ReplayMultipleIntData;
            if(ObjectUtil.IsNull(replayMultipleIntData))
            {
                return false;
            }

            // A length mismatch returns false before any slot is read, which also keeps the loop
            // inside the other list's bounds.
            if(replayMultipleIntData.length != length)
            {
                return false;
            }

            for(int i = 0; i < length; i++)
            {
                if(!replayMultipleIntData.Status[i].Equals(Status[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            // The null check lets Clear run more than once or on a parameterless instance.
            if (Status != null)
            {
                Status.Clear();
                Status = null;
            }
        }
    }
}
