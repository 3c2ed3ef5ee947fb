/*
 * A single float per frame, stored as four bytes, that blends linearly between neighbouring frames
 * when they are close enough and otherwise defers to the base interpolation.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayFloatData : ReplayBaseData
    {
        // --------------------------------
        // Public properties
        // --------------------------------

        public float Value;

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayFloatData() { }

        public ReplayFloatData(float value)
        {
            Value = value;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadSingle();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            return MathUtils.AreEquals((obj as ReplayFloatData).Value, Value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a new instance and leaves both frames untouched. Beyond interpolationLimit
        /// frames the base implementation decides the result. Within the limit the value is
        /// Mathf.Lerp of the two frames, which clamps time to 0..1, so 2 and 6 at time 0.25 give 3.
        /// Both frames must be ReplayFloatData.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            if (frameDistance > interpolationLimit)
            {
                return base.Interpolate(baseData, nextData, time, frameDistance);
            }

            ReplayFloatData currentFrame = baseData as ReplayFloatData;
            ReplayFloatData nextFrame = nextData as ReplayFloatData;

            return new ReplayFloatData(UnityEngine.Mathf.Lerp(currentFrame.Value, nextFrame.Value, time));
        }
        public override void Clear()
        {
        }
    }
}
