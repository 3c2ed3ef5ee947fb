/*
 * A single int per frame, written and read as four bytes and compared by value.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayIntData : ReplayBaseData
    {
        // --------------------------------
        // Properties 
        // --------------------------------

        public int Value;

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayIntData() { }

        public ReplayIntData(int value)
        {
            Value = value;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt32();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            // obj must be a non-null ReplayIntData, since the cast result is dereferenced
            // directly.
            return (obj as ReplayIntData).Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Nothing to release: Value is a plain int field, so the instance stays fully usable after
        /// Clear.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
