/*
 * Records the state of every particle system under this object whenever that state changes.
 * HasToRecord builds a fresh snapshot and compares it with the last written one. DoRecord writes
 * the snapshot HasToRecord last built, so the written data is only as current as the most recent
 * check. WriteDefaultData stores the system count as a short, which the player uses to size its
 * entries.
 */
using TellaDor.Checkups;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowParticleSystemRecorder : ReplayBaseRecorder
    {
        ReplayMultipleParticleSystemsData status;
        ReplayMultipleParticleSystemsData currentStatus;
        ParticleSystem[] particles;

        public override RecorderID ID { get { return RecorderID.SNOW_PARTICLE_SYSTEM; } }

        protected override void Init()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            status = GetCurrentStatus();
            currentStatus = status;
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)particles.Length);
        }

        protected override void DoRecord()
        {
            // Makes the written snapshot the reference for the next comparison.
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return (!currentStatus.Equals(status));
        }

        /// <summary>
        /// For each system, in child order, captures emission enabled, start lifetime multiplier,
        /// playing state, start color alpha, start speed and size constants, and material name.
        /// </summary>
        private ReplayMultipleParticleSystemsData GetCurrentStatus()
        {
            List<ReplayParticleSystemData> particleList = new List<ReplayParticleSystemData>();
            for (int i = 0; i < particles.Length; i++)
            {
                particleList.Add(
                    new ReplayParticleSystemData(particles[i].emission.enabled,
                    particles[i].main.startLifetimeMultiplier, particles[i].isPlaying,
                    particles[i].main.startColor.color.a, particles[i].main.startSpeed.constant,
                    particles[i].main.startSize.constant, particles[i].GetComponent<Renderer>().sharedMaterial.name, true));
            }
            ReplayMultipleParticleSystemsData retData = new ReplayMultipleParticleSystemsData(particleList, true);
            return retData;
        }

        public override bool ShouldAddRecorder()
        {
            ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
            // Only the first particle system found is checked for a
            // ParticleSystemEnvironmentConfiguration.
            return ObjectUtil.IsNotNull(ps) && ObjectUtil.IsNotNull(ps.GetComponent<ParticleSystemEnvironmentConfiguration>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }
    }
}
