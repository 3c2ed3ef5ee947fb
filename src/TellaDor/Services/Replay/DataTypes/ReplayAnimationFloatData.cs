/*
 * A float replay value that is never blended between frames: Interpolate returns the earlier frame
 * unchanged, while reading, writing and equality come from ReplayFloatData.
 */
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayAnimationFloatData : ReplayFloatData
    {
        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayAnimationFloatData() { }

        public ReplayAnimationFloatData(float value) : base(value)
        {
            Value = value;
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            return baseData;
        }
    }
}
