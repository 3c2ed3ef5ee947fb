/*
 * Records the world transforms of the direct children of a vehicle's "root" child, writing the
 * child count once and then a full sample whenever any child has moved. The child order here must
 * match the order the player collects, since samples are applied by index.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleBellowRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.USERVEHICLE_BELLOW;

        private ReplayMultipleTransformData data;
        private List<Transform> bellows = new List<Transform>();
        private ReplayMultipleTransformData lastCompared;

        protected override void Init()
        {
            // Enumerates direct children only, in sibling order, matching
            // ReplayUserVehicleBellowPlayer.
            foreach (Transform bellow in TransformUtils.FindChildByName(transform, "root"))
                bellows.Add(bellow);

            data = new ReplayMultipleTransformData(bellows);
            lastCompared = new ReplayMultipleTransformData(bellows);
        }

        protected override void WriteDefaultData()
        {
            // Writes the count as a short; the player reads it back with ReadInt16 to size every
            // sample.
            Writer.Write((short)bellows.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(bellows);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A single moved bone is enough to write all of them.
            return ReplayUtils.AnyHasMoved(bellows);
        }

        public override bool ShouldAddRecorder()
        {
            // Init iterates the "root" child's children, so the recorder is only added when that
            // child and a BellowsDescriptor exist.
            return ObjectUtil.IsNotNull(GetComponent<BellowsDescriptor>())
                   && ObjectUtil.IsNotNull(TransformUtils.FindChildByName(transform, "root"));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 4000;
        }
    }
}
