/*
 * Serializes the telemetry as a count followed by interleaved id/value pairs, and rebuilds both
 * arrays from that layout on reading.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// The current telemetry values of the simulator, sent to the instructor post: telemetry ids and their values.
    /// </summary>
    public class TelemetryNetMessage : BaseNetMessage
    {
        public int[] ids;
        public float[] values;

        public TelemetryNetMessage()
        {
        }

        public TelemetryNetMessage(int[] ids, float[] values)
        {
            this.ids = ids;
            this.values = values;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // The count written by Serialize sets the size of both arrays: a count of 2 gives two
            // ids and two values, read in the order id0, value0, id1, value1.
            int count = reader.ReadInt32();
            ids = new int[count];
            values = new float[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = reader.ReadInt32();
                values[i] = reader.ReadSingle();
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            // Only the length of ids is written, and values[i] travels paired with ids[i] by
            // index.
            writer.Write(ids.Length);
            for (int i = 0; i < ids.Length; i++)
            {
                writer.Write(ids[i]);
                writer.Write(values[i]);
            }
        }
    }
}
