/*
 * A replay payload with no content: Read and Write move no bytes, Clear does nothing, and Equals
 * reports every comparison as equal.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEmptyData : ReplayBaseData
    {
        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayEmptyData() { }

        // Read
        public override void Read(BinaryReader reader)
        {
            // Empty
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            // Empty
        }

        /// <summary>
        /// Returns true for any obj, including null or an object of another type.
        /// </summary>
        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            // Empty
        }
    }
}
