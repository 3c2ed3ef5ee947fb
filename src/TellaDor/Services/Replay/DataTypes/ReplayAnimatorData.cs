/*
 * Holds one animator sample, a float velocity and a playing flag, and moves it through a binary
 * stream: Write emits the float and then the bool, and Read must take them back in that same
 * order.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayAnimatorData : ReplayBaseData
    {
        public float Velocity { get; private set; }
        public bool IsPlaying { get; private set; }

        public ReplayAnimatorData() {}

        public ReplayAnimatorData(float velocity, bool isPlaying)
        {
            Velocity = velocity;
            IsPlaying = isPlaying;
        }

        public override void Read(BinaryReader reader)
        {
            Velocity = reader.ReadSingle();
            IsPlaying = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Velocity);
            writer.Write(IsPlaying);
        }

        /// <summary>
        /// Compares by value: velocities go through MathUtils.AreEquals rather than ==, and the
        /// playing flags must match exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayAnimatorData data = obj as ReplayAnimatorData;

            if (!MathUtils.AreEquals(Velocity, data.Velocity))
                return false;

            if (IsPlaying != data.IsPlaying)
                return false;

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
