/*
 * Replays the recorded state of each child particle system: emission switch, constant start
 * lifetime, active flag and whether it is emitting. LoadData reads a system count and then the
 * frame records. Play looks up the state for a frame and, when it differs from the last applied
 * state, pushes each entry onto the particle system at the same child index.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayParticleSystemPlayer : ReplayBasePlayer<ReplayMultipleParticleSystemsData>
    {
        /// <summary>
        /// This count comes from the recording header, and Play loops over this many entries. The
        /// object must therefore have at least this many child particle systems, in the same order
        /// as when recorded.
        /// </summary>
        private int length;
        private ParticleSystem[] particles;
        /// <summary>
        /// Holds the last applied frame data, so repeated lookups of equal data can be skipped.
        /// </summary>
        private ReplayMultipleParticleSystemsData lastStatus;

        public override void InitPlayer()
        {
            // This is the same call the recorder makes, so both sides index the same children as
            // long as the hierarchy matches.
            particles = GetComponentsInChildren<ParticleSystem>();
            lastStatus = new ReplayMultipleParticleSystemsData();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            int frame = -1;
            while ((frame = reader.ReadInt32()) != -1)
            {
                ReplayMultipleParticleSystemsData data = new ReplayMultipleParticleSystemsData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }
        
        protected override void DoDestroy()
        {
            particles = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleParticleSystemsData status = RecordData.Get(index);
            if (status.Equals(lastStatus))
                return;
            lastStatus = status;
            for (int i = 0; i < length; i++)
            {
                #region Emission module

                var em = particles[i].emission;
                // Emission is written only when the recorded flag differs from the current one.
                if (em.enabled != status.ReplayParticleSystemsData[i].EmissionEnabled)
                {
                    em.enabled = status.ReplayParticleSystemsData[i].EmissionEnabled;
                }

                #endregion

                #region Main module

                var main = particles[i].main;
                // A float assigned here becomes a constant start lifetime, matching the recorder,
                // which captures only the constant value.
                main.startLifetime = status.ReplayParticleSystemsData[i].StartLifeTime;

                #endregion
                
                particles[i].gameObject.SetActive(status.ReplayParticleSystemsData[i].GoEnabled);

                // Play or Stop runs for every system whenever a changed frame is applied, even if
                // that system's own entry did not change.
                if (status.ReplayParticleSystemsData[i].IsEmitting)
                    particles[i].Play();
                else
                    particles[i].Stop();

            }
        }
    }
}
