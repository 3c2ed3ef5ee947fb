/*
 * Replays which optional game objects were active. The header holds an Int16 count. Entries follow
 * as an Int32 time slot plus that many flags, until a slot of -1.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleOptionalGoPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        private int length;

        private OptionalGameObjectsDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<OptionalGameObjectsDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // This count also bounds the loop in Play.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            for (int timeSlot = reader.ReadInt32(); timeSlot != -1; timeSlot = reader.ReadInt32())
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(timeSlot, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData result = RecordData.Get(index);

            // The loop runs over the recorded count, so the descriptor must hold at least that
            // many objects, in the same order as when recorded.
            for (int i = 0; i < length; i++)
            {
                descriptor.optionalGameObjects[i].SetActive(result.Status[i]);
            }
        }
    }
}
