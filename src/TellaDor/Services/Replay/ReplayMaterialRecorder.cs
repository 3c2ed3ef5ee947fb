/*
 * Writes once, on the first recorded frame, the BlockColorElement of every MaterialDescriptor
 * under the object, in GetComponentsInChildren order. The default data holds their count as a
 * short, which the player reads to size each frame. The recorder is added only when the object has
 * at least one descriptor.
 */
using System.Collections.Generic;
using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records, once, the colour block that each material descriptor of the object applies.
    /// </summary>
    public class ReplayMaterialRecorder : ReplayBaseRecorder
    {
        private List<MaterialDescriptor> descriptors = new List<MaterialDescriptor>();
        private ReplayMultipleIntData data;

        public override RecorderID ID => RecorderID.MATERIALS;

        protected override void Init()
        {
            descriptors.AddRange(GetComponentsInChildren<MaterialDescriptor>());
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)descriptors.Count);
        }

        protected override void DoRecord()
        {
            // One int per descriptor: three descriptors give a frame of three ints.
            int[] colors = new int[descriptors.Count];
            for (int i = 0; i < descriptors.Count; i++)
            {
                colors[i] = descriptors[i].BlockColorElement;
            }
            data = new ReplayMultipleIntData(colors);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Only the first frame is recorded, since the colours are read once and not sampled
            // again.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return GetComponentsInChildren<MaterialDescriptor>().Length > 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }

        protected override void Dispose()
        {
            descriptors.Clear();
        }
    }
}
