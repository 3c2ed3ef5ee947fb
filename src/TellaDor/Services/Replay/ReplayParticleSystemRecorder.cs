/*
 * Records the state of all child particle systems whenever any of them changes. GetCurrentStatus
 * samples, for each system, emission enabled, the constant start lifetime, active-in-hierarchy and
 * playing state into one multi-entry record. HasToRecord stores that sample and reports a change
 * against the last written one, and DoRecord writes the stored sample. DoRecord therefore relies
 * on HasToRecord having run just before it.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayParticleSystemRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The last written state, which new samples are compared against.
        /// </summary>
        private ReplayMultipleParticleSystemsData status;
        /// <summary>
        /// The most recent sample, set by HasToRecord and written by DoRecord.
        /// </summary>
        private ReplayMultipleParticleSystemsData currentStatus;
        private ParticleSystem[] particles;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.PARTICLE_SYSTEM;
            }
        }

        protected override void Init()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            status = GetCurrentStatus();
            currentStatus = status;
        }

        protected override void WriteDefaultData()
        {
            // The player reads this header count as Int16 to size each frame.
            Writer.Write((Int16) particles.Length);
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

        private ReplayMultipleParticleSystemsData GetCurrentStatus()
        {
            List<ReplayParticleSystemData> list = new List<ReplayParticleSystemData>();
            for (int i = 0; i < particles.Length; i++)
            {
                // Only startLifetime.constant is kept, so only a constant start lifetime is
                // represented.
                list.Add(new ReplayParticleSystemData(particles[i].emission.enabled,
                    particles[i].main.startLifetime.constant, particles[i].gameObject.activeInHierarchy, particles[i].isPlaying));
            }
            return new ReplayMultipleParticleSystemsData(list);
        }

        public override bool ShouldAddRecorder()
        {
            var system = GetComponentInChildren<ParticleSystem>();
            // Only the first particle system found in the children is checked; if it carries
            // ParticleSystemEnvironmentConfiguration, the object gets no recorder.
            return ObjectUtil.IsNotNull(system) &&
                   ObjectUtil.IsNull(system.GetComponent<ParticleSystemEnvironmentConfiguration>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
        }
    }
}
