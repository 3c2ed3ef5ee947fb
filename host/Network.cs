// What the project's "NetworkManager" prefab (a Resource that GlobalInstaller binds INetworkService from) holds: the
// SimNetworkManager with the UNet port that a simulator hosts on and an instructor post joins by default, the UDP port
// of the scenario requests and the discovery, and the address that a simulator broadcasts its announcements to (the
// network's broadcast address). Its values are the prefab's; a caller in code (a test) may set other ports and
// another broadcast address of this machine before the start.
//
// In the simulator's product FSM (ProductFsms), each exercise has its network session, as the instructor post's FSM
// has (the scene orchestrator drops the session's connection at the exercise's end): Simulation hosts it
// (StartNetAction, Configuration_NetMode HOST) before the simulation scene loads, InSimulation announces the simulator
// in its exercise, with its student, to the instructor posts (StartDiscovery), which join it from their session list,
// and BackFromSimulation ends it (StopNetAction) once the scene unloads.
// In the simulation scene's FSM of both (ProductFsms.SimulationFsm, InstructorSimulationFsm), the exercise's clock
// (SMKTimeManager, the project's JALTALORTimeManager) starts when the exercise does (Exercise) and stops at its end
// (Finalize): PlayMaker's Call Method on the time manager. The simulator's clock counts down its SESSION_TIME and
// answers the instructor post's requests for it; the instructor post's asks the simulator for it.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.Host
{
    public static class SimulatorNetwork
    {
        public const int DefaultPort = 7777;
        public const int DefaultUdpPort = 47777;

        // The prefab's UNet and UDP ports, and its discovery address (null: the prefab's own, the network's broadcast).
        public static int Port = DefaultPort;
        public static int UdpPort = DefaultUdpPort;
        public static string DiscoveryAddress;

        public static GameObject ManagerPrefab()
        {
            var prefab = TellaDorHost.Prefab<SimNetworkManager>("NetworkManager");
            var manager = prefab.GetComponent<SimNetworkManager>();
            manager.networkPort = Port;
            manager.udpPort = UdpPort;
            manager.discoveryAddress = DiscoveryAddress ?? manager.discoveryAddress;
            VehicleVisuals.SpawnablePrefabs(manager);
            return prefab;
        }

        // Call Method on the exercise's clock (the one that the project context holds).
        internal static FsmStateAction ExerciseClock(string method)
        {
            var clock = ProjectContext.Instance.Container.Resolve<SMKTimeManager>();
            return new CallMethod { behaviour = new FsmObject { Value = clock }, methodName = new FsmString { Value = method } };
        }
    }
}
