/*
 * Samples a traffic vehicle's dust particle system and writes a record whenever emission state,
 * start lifetime or active state changes. HasToRecord takes the live sample and keeps it in
 * currentStatus. DoRecord then writes that same sample and makes it the new reference. DoRecord
 * therefore relies on HasToRecord having run just before it.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_PARTICLES;

        /// <summary>
        /// The last written state, which HasToRecord compares against.
        /// </summary>
        private ReplayTrafficVehicleParticle status;
        /// <summary>
        /// The latest live sample taken by HasToRecord, which DoRecord writes.
        /// </summary>
        private ReplayTrafficVehicleParticle currentStatus;
        private ParticleSystem particles;

        protected override void Init()
        {
            particles = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
            // Both start from the same live snapshot, so nothing differs until the particle system
            // changes.
            status = GetCurrentStatus();
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return !currentStatus.Equals(status);
        }

        ReplayTrafficVehicleParticle GetCurrentStatus()
        {
            return new ReplayTrafficVehicleParticle(particles.emission.enabled, particles.startLifetime,
                particles.gameObject.activeInHierarchy);
        }

        public override bool ShouldAddRecorder()
        {
            var smkTrafficVehicleGraphicsDescriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            return ObjectUtil.IsNotNull(smkTrafficVehicleGraphicsDescriptor) && ObjectUtil.IsNotNull(smkTrafficVehicleGraphicsDescriptor.DustParticleSystem);
        }
    }
}
