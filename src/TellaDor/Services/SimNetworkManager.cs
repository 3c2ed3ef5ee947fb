using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The network of the simulator (host) and the instructor post (client) on UNet. The mode comes from the
    /// configuration (Configuration_NetMode). Beside the UNet connection, a UDP socket on udpPort carries the
    /// scenario requests between instructor and simulator and the discovery of simulators: a simulator in discovery
    /// broadcasts its session (port, student, status, serial number) to discoveryAddress (the network's broadcast
    /// address, which every instructor post listening on udpPort hears) every discoveryInterval seconds; an instructor
    /// post in discovery listens, and keeps the sessions it hears from until sessionTimeout seconds pass without news.
    /// </summary>
    public class SimNetworkManager : NetworkManager, INetworkService
    {
        /// <summary>
        /// A discovery datagram reads "SIMNET_SESSION;port;name;status;serial", for example
        /// "SIMNET_SESSION;7777;name;status;serial" for a host on port 7777.
        /// </summary>
        private const string DiscoveryPrefix = "SIMNET_SESSION";
        private const char Separator = ';';

        /// <summary>
        /// Both simulator and instructor bind this port, with address reuse, so both can run on one
        /// machine.
        /// </summary>
        public int udpPort = 47777;
        public string discoveryAddress = IPAddress.Broadcast.ToString();
        public float discoveryInterval = 1f;
        public float sessionTimeout = 5f;

        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(SimNetworkManager).Name;
        private readonly ConcurrentQueue<KeyValuePair<string, string>> udpReceived = new ConcurrentQueue<KeyValuePair<string, string>>();
        private UdpClient udp;
        private string discoveryMessage;
        private float nextDiscoveryTime;
        private string simulationScene;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public NETWORK_MODE NetworkMode { get; private set; }
        public NetworkClient Client { get { return client; } }
        public NetworkConnection Connection { get; set; }
        public bool IsClientReady { get; set; }
        public Dictionary<string, SimulatorNetSession> Sessions { get; } = new Dictionary<string, SimulatorNetSession>();

        public event SimulatorSessionReceived OnSimulationSessionReceived;
        public event SimulatorSessionDeleted OnSimulationSessionDeleted;
        public event Action OnHostStarted;
        public event Action OnHostStopped;
        public event ConnectionAction OnServerAddedPlayer;
        public event ConnectionAction OnClientConnected;
        public event ConnectionAction OnClientDisconnected;
        public event ConnectionAction OnServerConnectedClient;
        public event ConnectionAction OnServerConnected;
        public event Action<string, string> OnUdpMessageReceived;

        public void GlobalInitialization()
        {
            DontDestroyOnLoad(gameObject);
            NetworkMode = configuration.NetworkMode;
            Debug.Log($"{logTag} Network mode {NetworkMode}, {networkAddress}:{networkPort}");

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        #region Connection

        public void StartNetwork()
        {
            StartNetwork(NetworkMode);
        }

        public void StartNetwork(NETWORK_MODE mode)
        {
            // The mode is stored even for NONE, so IsHost stays false until the network is started
            // again.
            NetworkMode = mode;
            if (mode == NETWORK_MODE.NONE)
            {
                return;
            }

            // The UDP socket opens before UNet starts, so scenario requests and discovery work
            // whatever UNet's outcome.
            StartUdp();
            if (mode == NETWORK_MODE.HOST)
            {
                if (StartHost() == null)
                {
                    Debug.LogError($"{logTag} Host could not start on port {networkPort}");
                    return;
                }
                Debug.Log($"{logTag} Host started on port {networkPort}");
                // On a host, its own local client's connection serves as Connection, so
                // IsConnected holds without a remote client.
                Connection = client.connection;
                OnHostStarted?.Invoke();
            }
            else
            {
                StartClient();
                Debug.Log($"{logTag} Client connecting to {networkAddress}:{networkPort}");
            }
        }

        public void StopNetwork()
        {
            // IsHost needs NetworkServer.active, so it is checked before StopHost clears that.
            if (IsHost())
            {
                StopHost();
                OnHostStopped?.Invoke();
            }
            else if (client != null)
            {
                StopClient();
            }
            // StopUdp also drops the discovery message, so announcements stop with the network.
            StopUdp();
            Connection = null;
            IsClientReady = false;
        }

        public bool IsConnected()
        {
            return Connection != null && (IsHost() || (client != null && client.isConnected));
        }

        public bool IsClient()
        {
            return !IsHost() && client != null && client.isConnected;
        }

        public bool IsHost()
        {
            return NetworkMode == NETWORK_MODE.HOST && NetworkServer.active;
        }

        public override void OnServerConnect(NetworkConnection conn)
        {
            base.OnServerConnect(conn);
            OnServerConnected?.Invoke(conn);
            // Connection 0 is the host's own local client; only remote clients raise
            // OnServerConnectedClient.
            if (conn.connectionId != 0)
            {
                OnServerConnectedClient?.Invoke(conn);
            }
        }

        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
            OnServerAddedPlayer?.Invoke(conn);
        }

        // The instructor post tells the simulator that it is ready once its scene is (NetInitializeThirdStepPlugin, after
        // the scene services have registered their handlers), not on connecting as UNet's NetworkManager does.
        public override void OnClientConnect(NetworkConnection conn)
        {
            Connection = conn;
            OnClientConnected?.Invoke(conn);
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            OnClientDisconnected?.Invoke(conn);
            // Cleared before the base class handles the disconnect, so handlers never see a ready
            // flag on a lost connection.
            IsClientReady = false;
            base.OnClientDisconnect(conn);
        }

        public void SetClientReady()
        {
            // Readying twice is an error in UNet, so this only acts on a connected client that is
            // not yet ready.
            if (client != null && client.isConnected && !ClientScene.ready)
            {
                ClientScene.Ready(client.connection);
            }
        }

        public void SetSimulationAddress(string host, string port)
        {
            networkAddress = host;
            // int.Parse throws FormatException on a port that is not a number.
            networkPort = int.Parse(port);
        }

        public void SetSimulationScene(string scene)
        {
            simulationScene = scene;
            Debug.Log($"{logTag} Simulation scene {simulationScene}");
        }

        #endregion

        #region Spawning

        public void SpawnSceneObjects()
        {
            if (!IsHost())
            {
                return;
            }
            // A netId of 0 marks a scene object that is not spawned yet, so calling this again
            // spawns nothing twice.
            foreach (var identity in FindObjectsOfType<NetworkIdentity>().Where(i => i.netId.Value == 0))
            {
                NetworkServer.Spawn(identity.gameObject);
            }
        }

        public bool RegisterSpawnableObject(GameObject go)
        {
            // Objects without a NetworkIdentity, and ones already registered, are refused with
            // false rather than registered twice.
            if (go.GetComponent<NetworkIdentity>() == null || spawnPrefabs.Contains(go))
            {
                return false;
            }
            this.RegisterPrefab(go);
            ClientScene.RegisterPrefab(go);
            return true;
        }

        public GameObject GetRegisteredGameObject(NetworkHash128 id)
        {
            return spawnPrefabs.FirstOrDefault(prefab => prefab != null
                && prefab.GetComponent<NetworkIdentity>() != null
                && prefab.GetComponent<NetworkIdentity>().assetId.Equals(id));
        }

        public GameObject GetRegisteredGameObject(string name)
        {
            return this.GetPrefabByName(name);
        }

        #endregion

        #region Discovery and UDP messages

        // Only a simulator (the host) announces itself; an instructor post listens.
        public void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber)
        {
            StartUdp();
            if (NetworkMode == NETWORK_MODE.HOST)
            {
                discoveryMessage = string.Join(Separator.ToString(), DiscoveryPrefix, networkPort.ToString(), discoveryName, discoveryStatus, serialNumber);
                // Zero makes the next Update send the first announcement at once.
                nextDiscoveryTime = 0f;
            }
            Debug.Log($"{logTag} Discovery started: {discoveryName} {discoveryStatus}");
        }

        public void StopDiscovery()
        {
            discoveryMessage = null;
        }

        public void AddSimulationSession(SimulatorNetSession netSession)
        {
            // A new announcement from the same address replaces the old session and refreshes its
            // time, which keeps it alive.
            netSession.LastTimeStamp = Time.unscaledTime;
            Sessions[netSession.Address] = netSession;
            OnSimulationSessionReceived?.Invoke(netSession, Sessions);
        }

        public void SendUdpMessage(string message, string ip)
        {
            StartUdp();
            // ASCII encoding turns any non-ASCII character, such as an accented student name, into
            // '?'.
            var bytes = Encoding.ASCII.GetBytes(message);
            // IPAddress.Parse only takes a numeric address; a host name throws.
            udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse(ip), udpPort));
        }

        private void StartUdp()
        {
            if (udp != null)
            {
                return;
            }
            // Broadcast has to be enabled for announcements sent to the broadcast address.
            udp = new UdpClient { ExclusiveAddressUse = false, EnableBroadcast = true };
            // Address reuse must be set before Bind to take effect.
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, udpPort));
            // Receiving is asynchronous; every datagram is handed to OnUdpReceived on a socket
            // thread.
            udp.BeginReceive(OnUdpReceived, udp);
        }

        private void StopUdp()
        {
            discoveryMessage = null;
            if (udp != null)
            {
                udp.Close();
                udp = null;
            }
        }

        // Runs on a socket thread: the message waits for the next frame.
        private void OnUdpReceived(IAsyncResult result)
        {
            // The socket comes from the call state, not the field, because StopUdp may have nulled
            // or replaced the field by now.
            var socket = (UdpClient)result.AsyncState;
            try
            {
                var sender = new IPEndPoint(IPAddress.Any, 0);
                var bytes = socket.EndReceive(result, ref sender);
                udpReceived.Enqueue(new KeyValuePair<string, string>(Encoding.ASCII.GetString(bytes), sender.Address.ToString()));
                // Receiving is re-armed after each datagram; without this only the first one would
                // ever arrive.
                socket.BeginReceive(OnUdpReceived, socket);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException exception)
            {
                // After a socket error, receiving is re-armed so one failed datagram does not end
                // listening; a closed socket ends it quietly.
                Debug.LogError($"{logTag} UDP: {exception.Message}");
                try
                {
                    socket.BeginReceive(OnUdpReceived, socket);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void Update()
        {
            KeyValuePair<string, string> received;
            // Queued datagrams are drained on the main thread, so every handler below runs where
            // Unity's API can be used.
            while (udpReceived.TryDequeue(out received))
            {
                // The separator is part of the match, so a message that only starts with the same
                // letters is not taken for discovery.
                if (received.Key.StartsWith(DiscoveryPrefix + Separator))
                {
                    OnDiscoveryReceived(received.Key, received.Value);
                }
                else
                {
                    OnUdpMessageReceived?.Invoke(received.Key, received.Value);
                }
            }

            if (discoveryMessage != null && udp != null && Time.unscaledTime >= nextDiscoveryTime)
            {
                // The next time is set before sending, so announcements keep to the interval even
                // if a send is slow.
                nextDiscoveryTime = Time.unscaledTime + discoveryInterval;
                SendUdpMessage(discoveryMessage, discoveryAddress);
            }

            // ToList copies the stale sessions first, since Sessions is changed inside the loop.
            foreach (var session in Sessions.Values.Where(s => Time.unscaledTime - s.LastTimeStamp > sessionTimeout).ToList())
            {
                Sessions.Remove(session.Address);
                OnSimulationSessionDeleted?.Invoke(session.Address);
            }
        }

        // Only an instructor post keeps the simulators' sessions.
        private void OnDiscoveryReceived(string message, string address)
        {
            // Simulators also hear their own and each other's broadcasts; they drop them here.
            if (NetworkMode != NETWORK_MODE.CLIENT)
            {
                return;
            }
            var fields = message.Split(Separator);
            // Datagrams with fewer than five fields are dropped; extra fields are ignored.
            if (fields.Length < 5)
            {
                return;
            }
            // The session is keyed by the sender's address, so two simulators on one machine share
            // one entry.
            var session = new SimulatorNetSession(address, fields[1], fields[3], fields[4]);
            session.Student.Name = fields[2];
            AddSimulationSession(session);
        }

        #endregion

        // The network session goes with the manager, as with the player that holds it.
        private void OnDestroy()
        {
            // Closes the host or client and the UDP socket when the manager is destroyed.
            StopNetwork();
        }
    }
}
