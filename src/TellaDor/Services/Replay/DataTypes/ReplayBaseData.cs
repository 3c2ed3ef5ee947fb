/*
 * Base for every recorded value type: subclasses serialize themselves with a matching Read and
 * Write, compare by value through Equals, and may override Interpolate.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public abstract class ReplayBaseData
    {
        protected int interpolationLimit = 120;
        public abstract void Read(BinaryReader reader);
        public abstract void Write(BinaryWriter writer);
        public abstract void Clear();
        public abstract override bool Equals(object obj);

        /// <summary>
        /// By default no blending happens, and the earlier sample is returned unchanged whatever
        /// time and frameDistance are.
        /// </summary>
        public virtual ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            return baseData;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
