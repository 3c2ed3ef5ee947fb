/*
 * Restores, on replay, the colour block of each MaterialDescriptor under the object from the ints
 * a material recorder wrote. LoadData reads the descriptor count, then frames of that many ints
 * until it reads a -1 frame index, and then closes the timeline at lastIndex. Play applies the
 * data for the first index it gets, through one MaterialCreator per descriptor, and after that
 * does nothing.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay
{
    public class ReplayMaterialPlayer : ReplayBasePlayer<ReplayMultipleIntData>
    {
        private List<MaterialDescriptor> descriptors = new List<MaterialDescriptor>();
        private int length;
        private bool applied;

        public override void InitPlayer()
        {
            descriptors.AddRange(GetComponentsInChildren<MaterialDescriptor>());
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                ReplayMultipleIntData data = new ReplayMultipleIntData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            // Materials are applied once, so later Play calls, seeks included, change nothing.
            if (applied)
                return;

            ReplayMultipleIntData data = RecordData.Get(index);
            for (int i = 0; i < length; i++)
            {
                // Descriptors are indexed up to the recorded count, so the object needs at least
                // length descriptors, found in the same child order.
                MaterialCreator creator = DescriptorCreators<MaterialDescriptor, MaterialCreator>.CreateWithDescriptor(descriptors[i]);
                creator.Descriptor.BlockColorElement = data.Status[i];
                creator.InitializeCreator(Mode.Replay);
            }
            applied = true;
        }

        protected override void DoDestroy()
        {
            descriptors.Clear();
            descriptors = null;
        }
    }
}
