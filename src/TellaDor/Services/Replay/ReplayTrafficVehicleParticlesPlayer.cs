/*
 * Replays the recorded dust particle state of a traffic vehicle: emission on/off, start lifetime,
 * and whether the particle GameObject is active. Play skips a sample equal to the last one it
 * applied, so unchanged frames leave the particle system alone.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesPlayer : ReplayBasePlayer<ReplayTrafficVehicleParticle>
    {
        /// <summary>
        /// Starts as a default instance, so the first Play compares against it.
        /// </summary>
        private ReplayTrafficVehicleParticle lastStatus = new ReplayTrafficVehicleParticle();
        private ParticleSystem particles;

        public override void InitPlayer()
        {
            particles = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            
        }

        public override void Play(int index)
        {
            var particle = RecordData.Get(index);
            if (lastStatus.Equals(particle))
                return;

            lastStatus = particle;

            // EmissionModule is a struct, but setting enabled on this copy writes through to the
            // particle system.
            ParticleSystem.EmissionModule emission = particles.emission;
            emission.enabled = particle.EmissionEnabled;

            particles.startLifetime = particle.StartLifeTime;

            particles.gameObject.SetActive(particle.GoEnabled);
        }
    }
}
