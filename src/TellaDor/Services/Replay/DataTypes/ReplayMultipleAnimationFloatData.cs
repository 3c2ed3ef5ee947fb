/*
 * A fixed-length float list that reuses ReplayMultipleFloatData for storage, serialization and
 * equality but switches off blending: Interpolate hands back the earlier frame as is, so values
 * step from one recorded frame to the next.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleAnimationFloatData : ReplayMultipleFloatData
    {
        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleAnimationFloatData() { }

        public ReplayMultipleAnimationFloatData(int count) : base(count) { }

        public ReplayMultipleAnimationFloatData(List<float> status) : base(status) { }

        public ReplayMultipleAnimationFloatData(params float[] values) : base(values) { }
        
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            return baseData;
        }
    }
}
