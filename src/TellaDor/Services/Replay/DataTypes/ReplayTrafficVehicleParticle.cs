/*
 * Records StartLifeTime followed by the EmissionEnabled and GoEnabled flags per frame in six
 * bytes, with equality over all three.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficVehicleParticle : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public float StartLifeTime { get; private set; }

        public bool EmissionEnabled { get; private set; }

        public bool GoEnabled { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayTrafficVehicleParticle() { }

        public ReplayTrafficVehicleParticle(bool emissionEnabled ,float startLifeTime, bool goEnabled)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            GoEnabled = goEnabled;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // The order, float first and then the two bools, differs from
            // ReplayParticleSystemData, so the two layouts are not interchangeable; Read and Write
            // here must stay in step with each other.
            StartLifeTime = reader.ReadSingle();
            EmissionEnabled = reader.ReadBoolean();
            GoEnabled = reader.ReadBoolean();
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(StartLifeTime);
            writer.Write(EmissionEnabled);
            writer.Write(GoEnabled);
        }

        public override bool Equals(object obj)
        {
            // obj must be a non-null ReplayTrafficVehicleParticle; StartLifeTime goes through
            // MathUtils.AreEquals, while the flags compare exactly.
            ReplayTrafficVehicleParticle replayTrafficVehicleParticle = obj as ReplayTrafficVehicleParticle;

            if(!MathUtils.AreEquals(this.StartLifeTime, replayTrafficVehicleParticle.StartLifeTime))
            {
                return false;
            }

            if (replayTrafficVehicleParticle.EmissionEnabled != this.EmissionEnabled)
            {
                return false;
            }

            if (replayTrafficVehicleParticle.GoEnabled != this.GoEnabled)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Nothing to release: all state is held in value-typed properties.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
