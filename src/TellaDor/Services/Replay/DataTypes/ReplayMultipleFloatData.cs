/*
 * Keeps a fixed number of floats per frame in a List<float>. The count is set at construction and
 * stored in length. Read and Write walk exactly that many slots as four-byte floats, so the reader
 * must be built with the same count as the writer. Interpolate blends slot by slot into a new
 * instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleFloatData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        private int length;

        public List<float> Status { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleFloatData() { }

        public ReplayMultipleFloatData(int count)
        {
            length = count;
            // Filled with zeros because Read assigns by index and never adds items.
            Status = new List<float>(length);

            for (int i = 0; i < length; i++)
            {
                this.Status.Add(0);
            }
        }

        /// <summary>
        /// Adopts the caller's list by reference, so items added to it later are ignored by Read
        /// and Write, and Clear here also empties the caller's list.
        /// </summary>
        public ReplayMultipleFloatData(List<float> status)
        {
            Status = status;
            length = status.Count;
        }

        public ReplayMultipleFloatData(params float[] values)
        {
            // ToList copies the array, so later changes to values do not reach Status.
            Status = values.ToList();
            length = values.Length;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                Status[i] = reader.ReadSingle();
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
            {
                writer.Write(Status[i]);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleFloatData replayMultipleFloatData = obj as ReplayMultipleFloatData;
            if (ObjectUtil.IsNull(replayMultipleFloatData))
            {
                return false;
            }

            if (replayMultipleFloatData.length != length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                if (!MathUtils.AreEquals(replayMultipleFloatData.Status[i], Status[i]))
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

        /// <summary>
        /// Lerps each slot over currentFrame's count with no interpolationLimit check, so any frame
        /// distance blends; nextFrame needs at least as many slots. For {0, 10} and {4, 20} at time
        /// 0.5 the result is {2, 15}.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            List<float> replayData = new List<float>();

            ReplayMultipleFloatData currentFrame = baseData as ReplayMultipleFloatData;
            ReplayMultipleFloatData nextFrame = nextData as ReplayMultipleFloatData;

            for (int i = 0; i < currentFrame.length; i++)
            {
                replayData.Add(UnityEngine.Mathf.Lerp(currentFrame.Status[i], nextFrame.Status[i], time));
            }

            return new ReplayMultipleFloatData(replayData);
        }

        public override void Clear()
        {
            // Requires Status to be non-null.
            Status.Clear();
            Status = null;
        }
    }
}
