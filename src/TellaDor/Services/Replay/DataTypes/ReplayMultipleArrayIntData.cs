/*
 * Holds a jagged int array of fixed shape per frame. The shape lives only in the instance, not in
 * the stream: Write emits every row's values one after another as int32, and Read fills the
 * existing rows in the same order. The reading instance must therefore be built with the same row
 * lengths as the writer.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleArrayIntData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        private int length;

        private int[] lengths;

        public int[][] Status { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleArrayIntData() { }

        /// <summary>
        /// The count array is kept by reference as the row lengths, and each row starts zeroed. For
        /// count {2, 3}, Status gets rows of 2 and 3 ints, and Write emits 5 int32 values, 20
        /// bytes.
        /// </summary>
        public ReplayMultipleArrayIntData(int[] count)
        {
            length = count.Length;
            lengths = count;
            Status = new int[length][];

            for (int i = 0; i < length; i++)
            {
                Status[i] = new int[lengths[i]];
            }
        }

        /// <summary>
        /// Adopts the given array without copying it and takes each row's length as it stands now.
        /// </summary>
        public ReplayMultipleArrayIntData(int[][] status)
        {
            Status = status;
            length = status.Length;
            lengths = new int[length];

            for (int i = 0; i < length; i++)
            {
                lengths[i] = Status[i].Length;
            }
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
            {
                for (int x = 0; x < lengths[i]; x++)
                {
                    Status[i][x] = reader.ReadInt32();
                }
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
            {
                for (int x = 0; x < lengths[i]; x++)
                {
                    writer.Write(Status[i][x]);
                }
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleArrayIntData replayMultipleArrayIntData = obj as ReplayMultipleArrayIntData;
            if (ObjectUtil.IsNull(replayMultipleArrayIntData))
            {
                return false;
            }

            // Only the row count is compared; each row is then walked with this instance's
            // lengths, so the other's rows must be at least as long.
            if (replayMultipleArrayIntData.length != length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                for (int x = 0; x < lengths[i]; x++)
                {
                    if (!replayMultipleArrayIntData.Status[i][x].Equals(Status[i][x]))
                    {
                        return false;
                    }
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
            // Rows and Status are dropped but length and lengths stay, so a cleared instance must
            // not be read, written or compared again.
            if(Status != null)
            {
				for (int i = 0; i < length; i++)
				{
					Status[i] = null;
				}

				Status = null;
			}
        }
    }
}
