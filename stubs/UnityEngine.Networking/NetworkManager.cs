// Stand-in for UnityEngine.Networking.NetworkManager (UNet HLAPI): starts and stops a server, a client or a
// host (a server with its local client) on networkAddress:networkPort, registers its spawnable prefabs with
// the client, and calls its virtual On... methods on connections, disconnections and readiness. No player
// objects are created (playerPrefab is held).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        [SerializeField]
        private string m_NetworkAddress = "localhost";

        [SerializeField]
        private int m_NetworkPort = 7777;

        [SerializeField]
        private GameObject m_PlayerPrefab;

        [SerializeField]
        private List<GameObject> m_SpawnPrefabs = new List<GameObject>();

        public static NetworkManager singleton;

        public NetworkClient client;

        public bool isNetworkActive;

        public string networkAddress
        {
            get { return m_NetworkAddress; }
            set { m_NetworkAddress = value; }
        }

        public int networkPort
        {
            get { return m_NetworkPort; }
            set { m_NetworkPort = value; }
        }

        public GameObject playerPrefab
        {
            get { return m_PlayerPrefab; }
            set { m_PlayerPrefab = value; }
        }

        public List<GameObject> spawnPrefabs
        {
            get { return m_SpawnPrefabs; }
        }

        public bool StartServer()
        {
            // The singleton is set only when a server, client or host starts here, so it stays
            // null before that; Unity sets it in the manager's Awake.
            singleton = this;
            RegisterPrefabs();
            if (!NetworkServer.Listen(networkPort))
            {
                return false;
            }
            NetworkServer.RegisterHandler(MsgType.Connect, msg => OnServerConnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Ready, msg => OnServerReady(msg.conn));
            isNetworkActive = true;
            OnStartServer();
            return true;
        }

        public NetworkClient StartClient()
        {
            singleton = this;
            isNetworkActive = true;
            client = new NetworkClient();
            ConfigureClient();
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer())
            {
                return null;
            }
            client = ClientScene.ConnectLocalServer();
            ConfigureClient();
            return client;
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Disconnect();
            }
            NetworkClient.ShutdownAll();
            client = null;
            isNetworkActive = NetworkServer.active;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        private void ConfigureClient()
        {
            client.RegisterHandler(MsgType.Connect, msg => OnClientConnect(msg.conn));
            client.RegisterHandler(MsgType.Disconnect, msg => OnClientDisconnect(msg.conn));
            RegisterPrefabs();
            OnStartClient(client);
        }

        // The spawnable prefabs get their asset ids (the server sends them) and the client can create them.
        private void RegisterPrefabs()
        {
            if (playerPrefab != null && playerPrefab.GetComponent<NetworkIdentity>() != null)
            {
                ClientScene.RegisterPrefab(playerPrefab);
            }
            foreach (var prefab in spawnPrefabs)
            {
                if (prefab != null)
                {
                    ClientScene.RegisterPrefab(prefab);
                }
            }
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnStopHost()
        {
        }
    }
}
