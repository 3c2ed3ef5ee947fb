// What the project's "NetworkManager" prefab (a Resource that GlobalInstaller binds INetworkService from) holds: the
// SimNetworkManager with the UNet port that a simulator hosts on and an instructor post joins by default, and the
// UDP port of the scenario requests and the discovery. Its values are the prefab's; a caller in code (a test) may
// set other ports on this machine before the start.
//
// In the simulator's product FSM (ProductFsms), the state that these imply after the start-up checks:
//   StartNet: the simulator hosts its network session (StartNetAction, Configuration_NetMode HOST) -FINISHED->
//   InitialLogin. The session stays up across exercises. In InSimulation, StartDiscovery announces the simulator in
//   its exercise, with its student, to the instructor posts, which join it from their session list.
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Host
{
    public static class SimulatorNetwork
    {
        public const int DefaultPort = 7777;
        public const int DefaultUdpPort = 47777;

        // The prefab's UNet and UDP ports.
        public static int Port = DefaultPort;
        public static int UdpPort = DefaultUdpPort;

        public static GameObject ManagerPrefab()
        {
            var prefab = TellaDorHost.Prefab<SimNetworkManager>("NetworkManager");
            var manager = prefab.GetComponent<SimNetworkManager>();
            manager.networkPort = Port;
            manager.udpPort = UdpPort;
            return prefab;
        }
    }
}
