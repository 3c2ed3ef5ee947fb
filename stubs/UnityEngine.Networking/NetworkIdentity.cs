// Stand-in for UnityEngine.Networking.NetworkIdentity (UNet HLAPI): the component that makes a GameObject a
// networked object: its net id (given by NetworkServer.Spawn), its prefab's asset id, whether it runs on
// the server and/or a client, and which client (if any) has authority over it.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField]
        private NetworkHash128 m_AssetId;

        [SerializeField]
        private bool m_ServerOnly;

        [SerializeField]
        private bool m_LocalPlayerAuthority;

        private NetworkInstanceId netIdValue;
        private bool isServerValue;

        // Instantiated by ClientScene from a prefab when the server spawned it.
        internal bool createdByClient;

        public NetworkInstanceId netId
        {
            get { return netIdValue; }
        }

        public NetworkHash128 assetId
        {
            get { return m_AssetId; }
        }

        public bool serverOnly
        {
            get { return m_ServerOnly; }
            set { m_ServerOnly = value; }
        }

        public bool localPlayerAuthority
        {
            get { return m_LocalPlayerAuthority; }
            set { m_LocalPlayerAuthority = value; }
        }

        public bool isServer
        {
            get { return isServerValue && NetworkServer.active; }
        }

        public bool isClient { get; private set; }

        public bool hasAuthority { get; private set; }

        public NetworkConnection clientAuthorityOwner { get; internal set; }

        public NetworkConnection connectionToServer { get; private set; }

        public NetworkConnection connectionToClient
        {
            get { return clientAuthorityOwner; }
        }

        // A prefab without an asset id gets one from its name, in place of the asset's GUID.
        internal void EnsureAssetId()
        {
            if (!m_AssetId.IsValid())
            {
                using (var md5 = MD5.Create())
                {
                    // Prefabs with the same name therefore get equal asset ids, which Unity's
                    // per-asset GUIDs keep apart.
                    m_AssetId = NetworkHash128.FromBytes(md5.ComputeHash(Encoding.UTF8.GetBytes(gameObject.name)));
                }
            }
        }

        internal void StartServer(NetworkInstanceId id)
        {
            netIdValue = id;
            isServerValue = true;
            hasAuthority = !localPlayerAuthority;
            foreach (var behaviour in GetComponents<NetworkBehaviour>())
            {
                behaviour.OnStartServer();
            }
            if (hasAuthority)
            {
                foreach (var behaviour in GetComponents<NetworkBehaviour>())
                {
                    behaviour.OnStartAuthority();
                }
            }
        }

        internal void StopServer()
        {
            isServerValue = false;
            clientAuthorityOwner = null;
        }

        internal void StartClient(NetworkInstanceId id, NetworkConnection conn)
        {
            netIdValue = id;
            connectionToServer = conn;
            if (isClient)
            {
                return;
            }
            isClient = true;
            foreach (var behaviour in GetComponents<NetworkBehaviour>())
            {
                behaviour.OnStartClient();
            }
        }

        internal void StopClient()
        {
            isClient = false;
            connectionToServer = null;
        }

        internal void SetAuthority(bool authority)
        {
            if (hasAuthority == authority)
            {
                return;
            }
            hasAuthority = authority;
            foreach (var behaviour in GetComponents<NetworkBehaviour>())
            {
                if (authority)
                {
                    behaviour.OnStartAuthority();
                }
                else
                {
                    behaviour.OnStopAuthority();
                }
            }
        }

        internal void NetworkDestroyed()
        {
            foreach (var behaviour in GetComponents<NetworkBehaviour>())
            {
                behaviour.OnNetworkDestroy();
            }
        }

        private void OnDestroy()
        {
            if (isServerValue)
            {
                NetworkServer.Unspawn(this);
            }
            if (isClient)
            {
                ClientScene.Forget(this);
            }
        }
    }
}
