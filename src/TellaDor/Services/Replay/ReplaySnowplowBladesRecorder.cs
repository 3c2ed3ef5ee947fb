/*
 * Records snowplow blade transforms and captures all blades together whenever any one of them has
 * moved. Init gathers the transforms from the left-rotate, right-rotate and lift containers, in
 * that order. WriteDefaultData writes their count as a short, which the player reads to size each
 * entry. Each record pass builds a fresh snapshot of every blade and writes it.
 */
using System.Collections.Generic;
using UnityEngine;
using ParticleSystemTuple = System.Tuple<UnityEngine.Transform, bool>;
using TellaDor.Checkups;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowBladesRecorder : ReplayBaseRecorder
    {
        ReplayMultipleTransformData data;

        List<Transform> bladeComponents = new List<Transform>();
        ReplayMultipleTransformData lastCompared;

        public override RecorderID ID { get { return RecorderID.SNOWPLOW_BLADES; } }

        protected override void Init()
        {
            var descriptor = GetComponent<SnowPlowDescriptor>();
            foreach (SnowPlowDescriptor.AnimComponent animC in descriptor.snowplowContainer.RotateLeftBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
            foreach (SnowPlowDescriptor.AnimComponent animC in descriptor.snowplowContainer.RotateRightBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
            foreach (SnowPlowDescriptor.AnimComponent animC in descriptor.snowplowContainer.LiftBladeContainer)
            {
                bladeComponents.Add(animC.Component.transform);
            }
            data = new ReplayMultipleTransformData(bladeComponents);
            lastCompared = new ReplayMultipleTransformData(bladeComponents);
        }

        protected override void WriteDefaultData()
        {
            // This short count is read back by the player as length before any entries.
            Writer.Write((short)bladeComponents.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(bladeComponents);
            data.Write(Writer);
        }


        protected override bool HasToRecord()
        {
            // ReplayUtils.AnyHasMoved decides what counts as movement, and one blade moving is
            // enough to write the whole set.
            return ReplayUtils.AnyHasMoved(bladeComponents);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }
    }
}
