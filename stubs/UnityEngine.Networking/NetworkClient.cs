// Stand-in for UnityEngine.Networking.NetworkClient and ClientScene (UNet HLAPI): a client connects to a
// server over TCP on this machine (a loopback address, "localhost" or one of this machine's own addresses;
// any other address is refused as "no route", the connection's lastError, without any remote connection)
// or, for a host, to the server in the same process. ClientScene keeps the client's networked objects: it
// creates them from registered prefabs when the server spawns them and runs their Rpcs and state updates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static readonly List<NetworkClient> allClients = new List<NetworkClient>();

        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public NetworkClient()
        {
            // Only these six message types get ClientScene handlers here. UNet's client also
            // handles messages such as scene-object spawns, ownership and spawn finished, which
            // reach no handler in this stub.
            allClients.Add(this);
            RegisterHandler(MsgType.ObjectSpawn, ClientScene.OnObjectSpawn);
            RegisterHandler(MsgType.ObjectDestroy, ClientScene.OnObjectDestroy);
            RegisterHandler(MsgType.Rpc, ClientScene.OnRpc);
            RegisterHandler(MsgType.UpdateVars, ClientScene.OnUpdateVars);
            RegisterHandler(MsgType.LocalClientAuthority, ClientScene.OnAuthority);
            RegisterHandler(MsgType.NotReady, ClientScene.OnNotReady);
        }

        public static bool active { get; private set; }

        public NetworkConnection connection { get; private set; }

        public bool isConnected
        {
            get { return connection != null && connection.isConnected; }
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public void Connect(string serverIp, int serverPort)
        {
            NetworkDispatcher.Ensure();
            active = true;
            var conn = new NetworkConnection(1, serverIp, false, handlers);
            connection = conn;
            if (!IsThisMachine(serverIp))
            {
                conn.lastError = NetworkError.WrongHost;
                Debug.LogError("NetworkClient: no route to host " + serverIp + " (only this machine's servers can be reached)");
                NetworkDispatcher.Post(() => conn.InvokeEvent(MsgType.Disconnect));
                return;
            }
            new Thread(() =>
            {
                var socket = new TcpClient(AddressFamily.InterNetwork);
                try
                {
                    // Every address that IsThisMachine accepts is dialled on the loopback, even
                    // one of this machine's own non-loopback addresses. UNet would connect to the
                    // address it was given.
                    socket.Connect(IPAddress.Loopback, serverPort);
                    NetworkDispatcher.Post(() => Connected(conn, socket));
                }
                catch (SocketException)
                {
                    socket.Close();
                    NetworkDispatcher.Post(() =>
                    {
                        conn.lastError = NetworkError.Timeout;
                        conn.InvokeEvent(MsgType.Disconnect);
                    });
                }
            }) { IsBackground = true, Name = "UNet connect " + serverPort }.Start();
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return connection.Send(msgType, msg);
        }

        public void Disconnect()
        {
            if (connection != null)
            {
                connection.Disconnect();
            }
        }

        public void Shutdown()
        {
            Disconnect();
            allClients.Remove(this);
            if (allClients.Count == 0)
            {
                active = false;
            }
        }

        public static void ShutdownAll()
        {
            foreach (var client in allClients.ToList())
            {
                client.Shutdown();
            }
            active = false;
            ClientScene.Clear();
        }

        // A host's client: linked to the server of this process, which sees it as connection 0.
        internal void ConnectLocal()
        {
            NetworkDispatcher.Ensure();
            active = true;
            var serverSide = new NetworkConnection(0, "localhost", true, NetworkServer.handlers);
            var conn = new NetworkConnection(0, "localhost", false, handlers);
            serverSide.OpenLocal(conn);
            conn.OpenLocal(serverSide);
            connection = conn;
            NetworkServer.AddLocalConnection(serverSide);
            NetworkDispatcher.Post(() => conn.InvokeEvent(MsgType.Connect));
        }

        private void Connected(NetworkConnection conn, TcpClient socket)
        {
            if (connection != conn || !allClients.Contains(this))
            {
                socket.Close();
                return;
            }
            conn.OpenSocket(socket);
            conn.InvokeEvent(MsgType.Connect);
        }

        private static bool IsThisMachine(string address)
        {
            if (string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(address, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            IPAddress ip;
            if (!IPAddress.TryParse(address, out ip))
            {
                return false;
            }
            return IPAddress.IsLoopback(ip) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Any(u => u.Address.Equals(ip));
        }
    }

    public class ClientScene
    {
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly Dictionary<NetworkHash128, GameObject> prefabs = new Dictionary<NetworkHash128, GameObject>();

        public static NetworkConnection readyConnection { get; private set; }

        public static bool ready { get; private set; }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            var identity = FindIdentity(netId);
            return identity == null ? null : identity.gameObject;
        }

        // Tells the server that this client wants the spawned objects.
        public static bool Ready(NetworkConnection conn)
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.Ready);
            writer.FinishMessage();
            if (!conn.SendWriter(writer, 0))
            {
                return false;
            }
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            return true;
        }

        // The prefab the client instantiates when the server spawns an object of its assetId.
        public static void RegisterPrefab(GameObject prefab)
        {
            var identity = prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
                return;
            }
            identity.EnsureAssetId();
            prefabs[identity.assetId] = prefab;
        }

        public static NetworkClient ConnectLocalServer()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("ConnectLocalServer: the NetworkServer is not active");
                return null;
            }
            var client = new NetworkClient();
            client.ConnectLocal();
            return client;
        }

        internal static NetworkIdentity FindIdentity(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            return objects.TryGetValue(netId, out identity) && identity != null ? identity : null;
        }

        internal static void Forget(NetworkIdentity identity)
        {
            NetworkIdentity known;
            if (objects.TryGetValue(identity.netId, out known) && ReferenceEquals(known, identity))
            {
                objects.Remove(identity.netId);
            }
        }

        internal static void ConnectionClosed(NetworkConnection conn)
        {
            if (readyConnection == conn)
            {
                readyConnection = null;
                ready = false;
            }
        }

        // The client's objects go: those it created are destroyed; a host's are the server's and stay.
        internal static void Clear()
        {
            foreach (var identity in objects.Values.Where(i => i != null).ToList())
            {
                identity.StopClient();
                if (identity.createdByClient)
                {
                    Object.Destroy(identity.gameObject);
                }
            }
            objects.Clear();
            readyConnection = null;
            ready = false;
        }

        internal static void OnObjectSpawn(NetworkMessage netMsg)
        {
            var reader = netMsg.reader;
            var netId = reader.ReadNetworkId();
            var assetId = reader.ReadNetworkHash128();
            var position = reader.ReadVector3();
            var rotation = reader.ReadQuaternion();
            NetworkIdentity identity;
            if (netMsg.conn.isLocal)
            {
                identity = NetworkServer.FindIdentity(netId);
                if (identity != null)
                {
                    objects[netId] = identity;
                    identity.StartClient(netId, netMsg.conn);
                }
                return;
            }
            identity = FindIdentity(netId);
            if (identity == null)
            {
                GameObject prefab;
                if (!prefabs.TryGetValue(assetId, out prefab) || prefab == null)
                {
                    Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + assetId + " netId=" + netId);
                    return;
                }
                identity = Object.Instantiate(prefab, position, rotation).GetComponent<NetworkIdentity>();
                identity.createdByClient = true;
                objects[netId] = identity;
                Deserialize(identity, reader, true);
                identity.StartClient(netId, netMsg.conn);
                return;
            }
            Deserialize(identity, reader, true);
        }

        internal static void OnObjectDestroy(NetworkMessage netMsg)
        {
            var identity = FindIdentity(netMsg.reader.ReadNetworkId());
            if (identity == null)
            {
                return;
            }
            objects.Remove(identity.netId);
            identity.StopClient();
            if (identity.createdByClient)
            {
                identity.NetworkDestroyed();
                Object.Destroy(identity.gameObject);
            }
        }

        internal static void OnRpc(NetworkMessage netMsg)
        {
            var hash = (int)netMsg.reader.ReadPackedUInt32();
            var netId = netMsg.reader.ReadNetworkId();
            var identity = FindIdentity(netId);
            if (identity == null)
            {
                Debug.LogWarning("Did not find target for RPC message for " + netId);
                return;
            }
            if (!NetworkBehaviour.InvokeHandler(false, hash, identity, netMsg.reader))
            {
                Debug.LogError("Found no receiver for incoming ClientRpc [" + hash + "] on " + identity.gameObject + " [netId=" + netId + "].");
            }
        }

        internal static void OnUpdateVars(NetworkMessage netMsg)
        {
            var netId = netMsg.reader.ReadNetworkId();
            var identity = FindIdentity(netId);
            if (identity == null)
            {
                Debug.LogWarning("Did not find target for sync message for " + netId);
                return;
            }
            Deserialize(identity, netMsg.reader, false);
        }

        internal static void OnAuthority(NetworkMessage netMsg)
        {
            var identity = FindIdentity(netMsg.reader.ReadNetworkId());
            var authority = netMsg.reader.ReadBoolean();
            if (identity != null)
            {
                identity.SetAuthority(authority);
            }
        }

        internal static void OnNotReady(NetworkMessage netMsg)
        {
            ready = false;
            netMsg.conn.isReady = false;
        }

        private static void Deserialize(NetworkIdentity identity, NetworkReader reader, bool initialState)
        {
            foreach (var behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                behaviour.OnDeserialize(reader, initialState);
            }
        }
    }
}
