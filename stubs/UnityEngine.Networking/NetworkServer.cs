// Stand-in for UnityEngine.Networking.NetworkServer (UNet HLAPI): listens on a TCP port of the loopback
// (and takes a host's local client), keeps the connections (index = connectionId, 0 for the local client),
// dispatches their messages to the registered handlers, and spawns objects on its ready clients: their net
// ids, Commands from their owners, ClientRpcs and the state their NetworkBehaviours serialize.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        private static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();
        private static readonly ReadOnlyCollection<NetworkConnection> connectionsView = connectionList.AsReadOnly();
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly Dictionary<NetworkIdentity, float> lastStateTimes = new Dictionary<NetworkIdentity, float>();
        private static TcpListener listener;
        private static uint nextNetId = 1;

        private NetworkServer()
        {
        }

        public static bool active { get; private set; }

        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return connectionsView; }
        }

        public static bool Listen(int serverPort)
        {
            NetworkDispatcher.Ensure();
            listener?.Stop();
            try
            {
                // This listens over TCP on the loopback address only, so only clients on this
                // machine can connect; Unity's NetworkServer.Listen goes through its UDP transport
                // and listens on all addresses.
                listener = new TcpListener(IPAddress.Loopback, serverPort);
                listener.Start();
            }
            catch (SocketException e)
            {
                listener = null;
                Debug.LogError("NetworkServer could not listen on port " + serverPort + ": " + e.Message);
                return false;
            }
            var accepting = listener;
            new Thread(() => AcceptLoop(accepting)) { IsBackground = true, Name = "UNet listener " + serverPort }.Start();
            if (!active)
            {
                active = true;
                RegisterHandler(MsgType.Ready, msg => SetClientReady(msg.conn));
                RegisterHandler(MsgType.NotReady, msg => msg.conn.isReady = false);
                RegisterHandler(MsgType.Command, OnCommand);
            }
            return true;
        }

        public static void Shutdown()
        {
            listener?.Stop();
            listener = null;
            foreach (var conn in connectionList.Where(c => c != null).ToList())
            {
                conn.Disconnect();
            }
            connectionList.Clear();
            handlers.Clear();
            foreach (var identity in objects.Values.ToList())
            {
                identity.StopServer();
            }
            objects.Clear();
            lastStateTimes.Clear();
            active = false;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            var result = true;
            foreach (var conn in connectionList.Where(c => c != null).ToList())
            {
                result &= conn.Send(msgType, msg);
            }
            return result;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            if (connectionId >= 0 && connectionId < connectionList.Count && connectionList[connectionId] != null)
            {
                connectionList[connectionId].Send(msgType, msg);
                return;
            }
            Debug.LogError("Failed to send message to connection ID '" + connectionId + ", not found in connection list");
        }

        // The client gets the spawned objects and, from then on, their state, Rpcs and destruction.
        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady)
            {
                return;
            }
            conn.isReady = true;
            // Every spawned object goes to every ready client here; Unity sends a client only the
            // objects whose observers include that client.
            foreach (var identity in objects.Values.ToList())
            {
                SendSpawn(identity, conn);
            }
        }

        public static void SetClientNotReady(NetworkConnection conn)
        {
            if (!conn.isReady)
            {
                return;
            }
            conn.isReady = false;
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.NotReady);
            writer.FinishMessage();
            conn.SendWriter(writer, 0);
        }

        // Gives the object a net id and creates it on the ready clients (from the prefab of its assetId).
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            var identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (identity.isServer && objects.ContainsKey(identity.netId))
            {
                return;
            }
            var netId = new NetworkInstanceId(nextNetId++);
            objects[netId] = identity;
            identity.StartServer(netId);
            foreach (var conn in connectionList.Where(c => c != null && c.isReady).ToList())
            {
                SendSpawn(identity, conn);
            }
        }

        public static void Destroy(GameObject obj)
        {
            var identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                Unspawn(identity);
            }
            Object.Destroy(obj);
        }

        internal static NetworkIdentity FindIdentity(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            return objects.TryGetValue(netId, out identity) ? identity : null;
        }

        internal static void Unspawn(NetworkIdentity identity)
        {
            NetworkIdentity known;
            if (!objects.TryGetValue(identity.netId, out known) || !ReferenceEquals(known, identity))
            {
                return;
            }
            objects.Remove(identity.netId);
            lastStateTimes.Remove(identity);
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectDestroy);
            writer.Write(identity.netId);
            writer.FinishMessage();
            SendToReady(writer, c => true);
            identity.NetworkDestroyed();
        }

        internal static void AddLocalConnection(NetworkConnection conn)
        {
            if (connectionList.Count == 0)
            {
                connectionList.Add(null);
            }
            connectionList[0] = conn;
            NetworkDispatcher.Post(() => conn.InvokeEvent(MsgType.Connect));
        }

        internal static void RemoveConnection(NetworkConnection conn)
        {
            var index = connectionList.IndexOf(conn);
            if (index >= 0)
            {
                connectionList[index] = null;
            }
            foreach (var identity in objects.Values.Where(i => i.clientAuthorityOwner == conn))
            {
                identity.clientAuthorityOwner = null;
            }
        }

        internal static void SendAuthority(NetworkIdentity identity, NetworkConnection conn, bool authority)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.LocalClientAuthority);
            writer.Write(identity.netId);
            writer.Write(authority);
            writer.FinishMessage();
            conn.SendWriter(writer, 0);
        }

        internal static void SendToReady(NetworkWriter writer, Func<NetworkConnection, bool> filter)
        {
            foreach (var conn in connectionList.Where(c => c != null && c.isReady && filter(c)).ToList())
            {
                conn.SendWriter(writer, 0);
            }
        }

        // Main thread, each frame: the state of the objects whose NetworkBehaviours changed, to the remote
        // ready clients (a host's local client shares the server's objects).
        internal static void SendChangedState()
        {
            if (!active || !connectionList.Any(c => c != null && c.isReady && !c.isLocal))
            {
                return;
            }
            foreach (var identity in objects.Values.ToList())
            {
                var behaviours = identity.GetComponents<NetworkBehaviour>();
                if (identity.serverOnly || behaviours.Length == 0)
                {
                    continue;
                }
                float last;
                // One timer per object is kept here, gated by the shortest send interval among its
                // behaviours; Unity times each NetworkBehaviour by its own send interval.
                if (lastStateTimes.TryGetValue(identity, out last) && Time.time - last < behaviours.Min(b => b.GetNetworkSendInterval()))
                {
                    continue;
                }
                lastStateTimes[identity] = Time.time;
                var writer = new NetworkWriter();
                writer.StartMessage(MsgType.UpdateVars);
                writer.Write(identity.netId);
                var changed = false;
                foreach (var behaviour in behaviours)
                {
                    changed |= behaviour.OnSerialize(writer, false);
                    behaviour.ClearAllDirtyBits();
                }
                if (changed)
                {
                    writer.FinishMessage();
                    // State goes on channel 0 here, as every message this class sends does; Unity
                    // sends a NetworkBehaviour's state on the channel its GetNetworkChannel gives.
                    SendToReady(writer, c => !c.isLocal);
                }
            }
        }

        private static void SendSpawn(NetworkIdentity identity, NetworkConnection conn)
        {
            if (identity.serverOnly)
            {
                return;
            }
            var writer = new NetworkWriter();
            // Every object is sent as a prefab spawn by its asset id here; Unity sends objects
            // placed in a scene as scene spawns by their scene id.
            writer.StartMessage(MsgType.ObjectSpawn);
            writer.Write(identity.netId);
            writer.Write(identity.assetId);
            writer.Write(identity.transform.position);
            writer.Write(identity.transform.rotation);
            if (!conn.isLocal)
            {
                foreach (var behaviour in identity.GetComponents<NetworkBehaviour>())
                {
                    behaviour.OnSerialize(writer, true);
                }
            }
            writer.FinishMessage();
            conn.SendWriter(writer, 0);
            if (identity.clientAuthorityOwner == conn)
            {
                SendAuthority(identity, conn, true);
            }
        }

        private static void AcceptLoop(TcpListener from)
        {
            try
            {
                while (true)
                {
                    var client = from.AcceptTcpClient();
                    NetworkDispatcher.Post(() => Accept(from, client));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        private static void Accept(TcpListener from, TcpClient client)
        {
            if (listener != from)
            {
                client.Close();
                return;
            }
            if (connectionList.Count == 0)
            {
                connectionList.Add(null);
            }
            var id = connectionList.IndexOf(null, 1);
            if (id < 0)
            {
                id = connectionList.Count;
                connectionList.Add(null);
            }
            var conn = new NetworkConnection(id, ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString(), true, handlers);
            connectionList[id] = conn;
            conn.OpenSocket(client);
            conn.InvokeEvent(MsgType.Connect);
        }

        // A Command from a client: run on the server's object if that client owns it.
        private static void OnCommand(NetworkMessage netMsg)
        {
            var cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            var netId = netMsg.reader.ReadNetworkId();
            var identity = FindIdentity(netId);
            if (identity == null)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + netId + "]");
                return;
            }
            if (identity.clientAuthorityOwner != netMsg.conn)
            {
                Debug.LogWarning("Command for object without authority [netId=" + netId + "]");
                return;
            }
            if (!NetworkBehaviour.InvokeHandler(true, cmdHash, identity, netMsg.reader))
            {
                Debug.LogError("Found no receiver for incoming Command [" + cmdHash + "] on " + identity.gameObject + ", the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
            }
        }
    }
}
