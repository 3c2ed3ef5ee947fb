/*
 * Base type for the network messages below; its empty overrides mean a subclass that overrides
 * nothing sends no payload.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class BaseNetMessage : MessageBase
    {
        public BaseNetMessage()
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
        }

        public override void Deserialize(NetworkReader reader)
        {
        }
    }
}
