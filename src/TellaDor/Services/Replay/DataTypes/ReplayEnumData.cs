/*
 * Stores an enum value as a 16-bit short, written and read as exactly two bytes per frame, with
 * equality on that short alone.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnumData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public short Value { get; private set; }
        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayEnumData() { }

        public ReplayEnumData(short enumValue)
        {
            Value = enumValue;
        }

        /// <summary>
        /// The int is narrowed by an unchecked cast, so values outside the short range wrap; for
        /// example, 70000 becomes 4464.
        /// </summary>
        public ReplayEnumData(int enumValue)
        {
            Value = (short)enumValue;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt16();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            // The double negation reduces to Value equality; obj must be a non-null
            // ReplayEnumData.
            return !((obj as ReplayEnumData).Value != Value);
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
