using System;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// NetworkMode is read-only here. The mode comes from StartNetwork, which either detects it or
    /// receives it explicitly.
    /// </summary>
    public interface INetworkService : IGlobalService
    {
        NETWORK_MODE NetworkMode { get; }
        NetworkClient Client { get; }
        NetworkConnection Connection { get; set; } // Useful to set the connection in the server

        bool IsClientReady { get; set; }
        /// <summary>
        /// Sessions are keyed by string. AddSimulationSession and the session events work with
        /// SimulatorNetSession values.
        /// </summary>
        Dictionary<string, SimulatorNetSession> Sessions { get; }

        event SimulatorSessionReceived OnSimulationSessionReceived;
        event SimulatorSessionDeleted OnSimulationSessionDeleted;
        /// <summary>
        /// This is the main initializer in the NetworkService. It will detect if should start as a client or a server.
        /// </summary>
        void StartNetwork();

        /// <summary>
        /// Forces the given NETWORK_MODE instead of detecting whether to start as client or server.
        /// </summary>
        void StartNetwork(NETWORK_MODE mode);

        /// <summary>
        /// Disconnect the network action instance regardless of the type.
        /// </summary>
        void StopNetwork();

        /// <summary>
        /// Starts the discovery.
        /// </summary>
        void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber);

        /// <summary>
        /// Stop the udp discovery.
        /// </summary>
        void StopDiscovery();

        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        bool IsConnected();

        /// <summary>
        /// Determines whether this instance is running as Client.
        /// </summary>
        /// <returns><c>true</c> if this instance is running as client; otherwise, <c>false</c>.</returns>
        bool IsClient();

        /// <summary>
        /// Determines whether this instance is running as Host.
        /// </summary>
        /// <returns><c>true</c> if this instance is running as host; otherwise, <c>false</c>.</returns>
        bool IsHost();

        /// <summary>
        /// Spawns Objects contemplated as scene objects
        /// </summary>
        void SpawnSceneObjects();

        /// <summary>
        /// Sets the client ready.
        /// </summary>
        void SetClientReady();

        /// <summary>
        /// Registers the spawnable object.
        /// Use it when this game object was not registered by the registry.
        /// </summary>
        /// <returns><c>true</c>, if spawnable object was registered, <c>false</c> otherwise.</returns>
        bool RegisterSpawnableObject ( GameObject go );

        /// <summary>
        /// Gets the registered game object.
        /// Use it to get a spawnable game object registered by id .
        /// </summary>
        /// <returns>The registered game object.</returns>
        GameObject GetRegisteredGameObject(NetworkHash128 id);

        /// <summary>
        /// Gets the registered game object.
        /// Use it to get a spawnable game object registered by name.
        /// </summary>
        /// <returns>The registered game object.</returns>
        GameObject GetRegisteredGameObject(string name);

        // Extended events
        event Action OnHostStarted;
        event Action OnHostStopped;
        event ConnectionAction OnServerAddedPlayer;
        event ConnectionAction OnClientConnected;
        event ConnectionAction OnClientDisconnected;
        event ConnectionAction OnServerConnectedClient;
        event ConnectionAction OnServerConnected;

        void AddSimulationSession ( SimulatorNetSession netSession );

        /// <summary>
        /// Sets the simulation address.
        /// </summary>
        /// <param name="host">Host.</param>
        /// <param name="port">Port.</param>
        void SetSimulationAddress(string host, string port);

        /// <summary>
        /// Sets the simulation scene.
        /// </summary>
        /// <param name="scene">Scene.</param>
        void SetSimulationScene(string scene);

        event Action<string,string> OnUdpMessageReceived;

        /// <summary>
        /// Sends the udp message to exercise.
        /// </summary>
        /// <param name="message">Message.</param>
        void SendUdpMessage(string message, string ip);
    }
}
