/*
 * Wraps one recorded boolean; Write emits it as a single byte through BinaryWriter and Read takes
 * it back, so each sample costs one byte in the stream.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayBoolData : ReplayBaseData
    {
        public bool Status { get; private set; }
        public ReplayBoolData() {}

        public ReplayBoolData(bool status)
        {
            this.Status = status;
        }

        public override void Read(BinaryReader reader)
        {
            Status = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Status);
        }

        /// <summary>
        /// Two samples are equal when the other one carries the same Status.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj as ReplayBoolData).Status == Status;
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
