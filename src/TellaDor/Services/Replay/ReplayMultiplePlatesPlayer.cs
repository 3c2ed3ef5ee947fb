/*
 * Restores plate settings on replay from one recorded int per PlateDescriptor under the object.
 * LoadData reads the count as a short, then frames of that many ints until it reads a -1 frame
 * index, and then closes the timeline at lastIndex. Play sets up one PlateCreator per descriptor
 * in replay mode, once, for the first index it receives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay
{
    public class ReplayMultiplePlatesPlayer : ReplayBasePlayer<ReplayMultipleIntData>
    {
        private List<PlateDescriptor> descriptors;
        private int length;
        private bool applied;

        public override void InitPlayer()
        {
            descriptors = GetComponentsInChildren<PlateDescriptor>().ToList();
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
            // Applied once; later calls return at once.
            if (applied)
                return;

            ReplayMultipleIntData data = RecordData.Get(index);
            for (int i = 0; i < length; i++)
            {
                PlateCreator creator = DescriptorCreators<PlateDescriptor, PlateCreator>.CreateWithDescriptor(descriptors[i]);
                creator.InitializeCreator(Mode.Replay);

                // Only plates whose first pivot has random position enabled take the recorded
                // value. It overwrites ObjectPositionY on every pivot, and SetSettings then
                // applies it. Other plates keep what InitializeCreator gave them.
                if (creator.Descriptor.TransformPivots[0].RandomPositionEnable)
                {
                    foreach (VehicleTextureDescriptor.MyList pivot in creator.Descriptor.TransformPivots)
                    {
                        pivot.ObjectPositionY = data.Status[i];
                    }
                    creator.SetSettings();
                }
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
