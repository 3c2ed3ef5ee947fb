using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// A network message that carries one boolean (a switch turned on or off, as the snow chains).
    /// </summary>
    public class SingleBoolNetMessage : BaseNetMessage
    {
        public bool value;

        public SingleBoolNetMessage()
        {
        }

        public SingleBoolNetMessage(bool value)
        {
            this.value = value;
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }
    }
}
