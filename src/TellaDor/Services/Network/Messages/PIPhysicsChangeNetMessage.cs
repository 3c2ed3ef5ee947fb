using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Change of the physics view of the instructor post: the status asked for (true local, false remote) and whether
    /// a client already checked it (the vehicles do not overlap).
    /// </summary>
    public class PIPhysicsChangeNetMessage : BaseNetMessage
    {
        public bool nextStatus;
        public bool validated;

        public PIPhysicsChangeNetMessage()
        {
        }

        public PIPhysicsChangeNetMessage(bool nextStatus, bool validated)
        {
            this.nextStatus = nextStatus;
            this.validated = validated;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.nextStatus = reader.ReadBoolean();
            this.validated = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.nextStatus);
            writer.Write(this.validated);
        }
    }
}
