/*
 * Records a fixed-size list of particle system states per frame. The element count is set at
 * construction and stored in length. Serialization chains each element's own Read or Write, and
 * each element picks its byte layout from its own IsDynamic flag, which is part of the stream. The
 * list constructor builds fresh element copies, so a frame never shares element objects with the
 * source list, and equality compares element by element.
 */
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleParticleSystemsData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        private int length;

        /// <summary>
        /// Starts as an empty list for the parameterless constructor; the count constructor
        /// replaces it.
        /// </summary>
        public List<ReplayParticleSystemData> ReplayParticleSystemsData = new List<ReplayParticleSystemData>();

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayMultipleParticleSystemsData() { }

        public ReplayMultipleParticleSystemsData(int count)
        {
            length = count;
            // Placeholder elements give Read instances to fill; each one's layout is then set by
            // the IsDynamic value it reads.
            ReplayParticleSystemsData = new List<ReplayParticleSystemData>(length);

            for (int i = 0; i < length; i++)
            {
                ReplayParticleSystemsData.Add(new ReplayParticleSystemData());
            }
        }

        /// <summary>
        /// this(count) first fills placeholders, which the loop then replaces. The isDynamic
        /// argument picks one constructor for every element. false copies EmissionEnabled,
        /// StartLifeTime, GoEnabled and IsEmitting. true copies EmissionEnabled, StartLifeTime,
        /// IsEmitting, StartColor, StartSpeed, StartSize and MaterialName. The source elements' own
        /// IsDynamic values are not consulted.
        /// </summary>
        public ReplayMultipleParticleSystemsData(List<ReplayParticleSystemData> replayParticleSystems, bool isDynamic = false) : this(replayParticleSystems.Count)
        {
            for (int i = 0; i < length; i++)
            {
                if (isDynamic == false)
                {
                    ReplayParticleSystemsData[i] = new ReplayParticleSystemData(replayParticleSystems[i].EmissionEnabled,
                                                                                replayParticleSystems[i].StartLifeTime,
                                                                                replayParticleSystems[i].GoEnabled,
                                                                                replayParticleSystems[i].IsEmitting,
                                                                                false);
                }
                else
                {

                    ReplayParticleSystemsData[i] = new ReplayParticleSystemData(replayParticleSystems[i].EmissionEnabled,
                                                                                replayParticleSystems[i].StartLifeTime,
                                                                                replayParticleSystems[i].IsEmitting,
                                                                                replayParticleSystems[i].StartColor,
                                                                                replayParticleSystems[i].StartSpeed,
                                                                                replayParticleSystems[i].StartSize,
                                                                                replayParticleSystems[i].MaterialName,
                                                                                true);
                }
            }
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // Reads exactly length elements, so the writer must have had the same count.
            for (int i = 0; i < length; i++)
            {
                ReplayParticleSystemsData[i].Read(reader);
            }
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            // Walks the whole list rather than length, so the list must still hold exactly length
            // items for Read to consume the same number of elements.
            foreach (ReplayParticleSystemData replayParticleSystemData in ReplayParticleSystemsData)
            {
                replayParticleSystemData.Write(writer);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleParticleSystemsData replayMultipleParticleSystemsData = obj as ReplayMultipleParticleSystemsData;
            if (ObjectUtil.IsNull(replayMultipleParticleSystemsData))
            {
                return false;
            }

            if (replayMultipleParticleSystemsData.length != length)
            {
                return false;
            }

            for (int i = 0; i < length; i++)
            {
                // Element equality is ReplayParticleSystemData.Equals, whose checks depend on the
                // element's IsDynamic flag.
                if (!replayMultipleParticleSystemsData.ReplayParticleSystemsData[i].Equals(ReplayParticleSystemsData[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNotNull(ReplayParticleSystemsData))
            {
                ReplayParticleSystemsData.Clear();
                ReplayParticleSystemsData = null;
            }
        }
    }
}
