using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Initial status of a deformable snow surface for the instructor post: the name of the surface and its offset
    /// map as the simulator saved it (a PNG file's bytes).
    /// </summary>
    public class DefSurfInitialStatusMessage : BaseNetMessage
    {
        public string surfaceName;
        public byte[] offsetMap;

        public DefSurfInitialStatusMessage()
        {
        }

        public override void Deserialize(NetworkReader reader)
        {
            surfaceName = reader.ReadString();
            offsetMap = reader.ReadBytesAndSize();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(surfaceName);
            writer.WriteBytesFull(offsetMap);
        }
    }
}
