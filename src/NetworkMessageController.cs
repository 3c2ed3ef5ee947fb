/*
 * Types used when registering network message handlers. NetworkMessageID hands out ids from a
 * static counter and compares by that id. RegisteredHandler pairs an id with a callback that takes
 * BaseNetMessage. UnregisterMessage bundles a network mode, id, message type and delegate.
 */
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

public delegate void NetMessageDelegate<T>(T message);

public class NetworkMessageID {

    private int id;
    /// <summary>
    /// Shared by all instances; each Create call takes the current value and then increments it,
    /// starting at 0.
    /// </summary>
    private static int idGenerator = 0;

    private NetworkMessageID(int id) {
        this.id = id;
    }

    private bool Equals(NetworkMessageID other) {
        return id == other.id;
    }

    public override bool Equals(object obj) {
        if (obj == null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // This is an exact type check, so an instance of a subclass never equals a base instance,
        // even with the same id.
        if (obj.GetType() != GetType()) return false;
        return Equals((NetworkMessageID)obj);
    }

    public override int GetHashCode() {
        // The id itself is the hash, so two equal ids always give equal hashes, as Equals
        // requires.
        return id;
    }

    public static NetworkMessageID Create() {
        // The first call yields id 0, the second id 1, and so on.
        return new NetworkMessageID(idGenerator++);
    }
}

public class RegisteredHandler {
    public NetworkMessageID MessageId { get; private set; }
    public NetMessageDelegate<BaseNetMessage> Callback { get; private set; }

    public RegisteredHandler(NetworkMessageID messageId, NetMessageDelegate<BaseNetMessage> callback) {
        MessageId = messageId;
        Callback = callback;
    }
}

public class UnregisterMessage {
    public TellaDor.Services.NETWORK_MODE Mode { get; private set; }
    public NetworkMessageID Id { get; private set; }
    public NetMessageType MessageType { get; private set; }
    public NetworkMessageDelegate NetDelegate { get; private set; }

    public UnregisterMessage(TellaDor.Services.NETWORK_MODE mode, NetworkMessageID id, NetMessageType messageType, NetworkMessageDelegate netDelegate) {
        Mode = mode;
        Id = id;
        MessageType = messageType;
        NetDelegate = netDelegate;
    }
}
