/*
 * Records one int hash per frame plus a time offset that exists only in memory. The hash is
 * written and read as four bytes, fixedTime never reaches the stream, and Interpolate rebuilds the
 * offset from the frame gap.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayPassengerAnimationData : ReplayBaseData
    {
        // --------------------------------
        // Public properties
        // --------------------------------

        public int fullPathHash;
        public float fixedTime;
        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayPassengerAnimationData() { }

        public ReplayPassengerAnimationData(int hash, float fixedTime = 0)
        {
            fullPathHash = hash;
            this.fixedTime = fixedTime;
        }


        // Read
        public override void Read(BinaryReader reader)
        {
            // fixedTime is left as it was, which is zero on a new instance.
            fullPathHash = reader.ReadInt32();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(fullPathHash);
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float ratio, int frameDistance)
        {
            ReplayPassengerAnimationData currentFrame = baseData as ReplayPassengerAnimationData;

            // The next frame is not used; the offset is the elapsed share of the gap, so
            // fixedDeltaTime 0.02, frameDistance 5 and ratio 0.5 give 0.05.
            float newTime = Time.fixedDeltaTime * frameDistance * ratio;
            
            return new ReplayPassengerAnimationData(currentFrame.fullPathHash, newTime);
        }

        public override void Clear()
        {
        }

        public override bool Equals(object obj)
        {
            ReplayPassengerAnimationData other = obj as ReplayPassengerAnimationData;
            // Compares the hash only, so fixedTime plays no part; obj must be a non-null instance
            // of this type.
            return other.fullPathHash == this.fullPathHash;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
