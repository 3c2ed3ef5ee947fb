using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The pickup's broken transmission, Mineland's dug tiles on the network, the tractor's fifth wheel.
    public class PickupMiningTractorTests
    {
        // The pickup's transmission breakdown (its breakdown button) lights the differential's warning on its 4x4
        // indicators when the engine starts (after the indicators' 2 s check), beside the differential lock's; repaired,
        // the warning goes at the next start and lights again only with the lock.
        [Fact]
        public void ThePickupsBrokenTransmissionLightsItsDifferentialWarning()
        {
            // This class has no Dispose, so each test resets the input itself.
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.Pickup));
                    var userVehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    // The engine is played through this bus rather than through the dynamics.
                    var bus = ((MotorVehicle)userVehicle.Dynamics).VehicleBase.data;
                    var told = new List<string>();
                    userVehicle.BreakdownController.OnBrokendown += b => told.Add("broken " + b.Id);
                    userVehicle.BreakdownController.OnRepaired += b => told.Add("repaired " + b.Id);
                    UnityHost.Run(2);
                    var indicators = Object.FindObjectOfType<HDES_PP_Indicators>();

                    Device.Press(RewiredActions.Breakdown_Break_Transmission);
                    // The mirror is also broken, so that FixAll is shown repairing both, mirror
                    // first, in the order checked at the end.
                    Device.Press(RewiredActions.Breakdown_Break_Left_Mirror);
                    Assert.True(userVehicle.GetComponentInVehicle<UserVehiclePickup>().IsTransmissionBroken);
                    // StartEngine runs 130 frames, about 2.2 s at 60 frames a second, which is
                    // past the indicators' 2 s check.
                    StartEngine(bus);
                    // Block1, the differential lock's light, is off; only the warning is lit.
                    Assert.Equal((1f, 0f), (indicators.Differential.color.a, indicators.Block1.color.a));

                    Device.Press(RewiredActions.Breakdown_FixAll);
                    // The engine is stopped and started again, because the warning only goes at
                    // the next start.
                    Engine(bus, 0f);
                    UnityHost.Run(2);
                    Engine(bus, 800f);
                    UnityHost.Run(2);
                    Assert.Equal(0f, indicators.Differential.color.a);
                    Device.SetButton(RewiredActions.Special_Systems_DifferentialLock, true);
                    UnityHost.Run(2);
                    Assert.Equal((1f, 1f), (indicators.Differential.color.a, indicators.Block1.color.a));
                    Assert.Equal(new[] { "broken TransmissionBroken", "broken LeftMirrorBroken", "repaired LeftMirrorBroken", "repaired TransmissionBroken" }, told);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // Mineland (MS): each tile that the wheel loader's bucket digs reaches the network peer (the instructor post, a
        // UNet client that the test plays) within half a second with the tile's heights, which are the zone's.
        [Fact]
        public void TheDugTilesOfMinelandReachTheNetworkPeer()
        {
            // A free port keeps this test from clashing with another listener.
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, MachineryTests.ProductData(Mining.Product)))
            {
                var network = program.Resolve<INetworkService>();
                var peer = new NetworkClient();
                try
                {
                    var tiles = new List<DeformableMeshStatusData>();
                    peer.RegisterHandler((short)NetMessageType.DEFORMABLEMESHES_STATUS, m => tiles.Add(m.ReadMessage<DeformableMeshesStatusNetMessage>().Data));
                    network.SetSimulationAddress("127.0.0.1", port.ToString());
                    network.StartNetwork(NETWORK_MODE.HOST);
                    peer.Connect("127.0.0.1", port);
                    // The peer connects before the exercise starts, so no tile status is sent
                    // before it can receive it.
                    Assert.True(NetworkTests.RunUntil(() => peer.isConnected));
                    program.StartFreePractice();
                    UnityHost.Run(2);
                    var mining = program.Scene.Resolve<IMiningOperationsService>();
                    var zone = mining.GetDeformableMeshController().DeformableMeshZones.Single();
                    var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var manipulator = vehicle.GetComponentInVehicle<SandManipulator>();
                    var root = ((MonoBehaviour)vehicle).transform;
                    foreach (var (index, place) in new[] { (0, new Vector3(5f, 0.3f, 5f)), (3, new Vector3(14f, 0.3f, 14f)) })
                    {
                        // Moves the whole vehicle so the manipulator lands on that place in the
                        // zone: tile 0 at (5, 5), tile 3 at (14, 14).
                        root.position += MiningTerrain.ZonePosition + place - manipulator.transform.position;
                        MiningTerrainTests.Dig(manipulator, zone.ArrayMesh[index].GetComponent<Collider>());
                    }

                    Func<int, float[]> last = index => tiles.LastOrDefault(t => t.TileIndex == index)?.HeightsArray;
                    // A tile can be sent more than once, so only the last message per tile is
                    // compared with the service's current heights.
                    Assert.True(NetworkTests.RunUntil(() => new[] { 0, 3 }.All(i => last(i) != null && last(i).SequenceEqual(mining.GetDeformableMeshesStatus(zone.Id, i).HeightsArray))));
                    Assert.Equal(new[] { 0, 3 }, tiles.Select(t => t.TileIndex).Distinct().OrderBy(i => i));
                    Assert.All(tiles, t => Assert.Equal(zone.Id, t.ZoneId));
                    // Heights below zero show that each tile was dug.
                    Assert.True(last(0).Min() < 0f && last(3).Min() < 0f);
                }
                finally
                {
                    // The client, the network and the static UNet server are all shut down, so
                    // that the port and the server do not carry over to later tests.
                    peer.Disconnect();
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The tractor with its semi-trailer (MERCEDES_ACTROS_TRAILER): the fifth wheel's breakdown button uncouples the
        // fifth wheel, which the exercise's vehicle sensors find open; the repair couples it again.
        [Fact]
        public void TheFifthWheelsBreakdownOpensTheTractorsFifthWheel()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Host.Vehicles.TractorTrailer));
                    var fifthWheel = program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IFifthWheel>();
                    // The FSM is found by name among the free practice's FSMs.
                    var sensors = GameObject.Find("STFreePracticeFSM(Clone)").GetComponents<PlayMakerFSM>().Single(f => f.FsmName == ProductFsms.VehicleSensorsFsmName);
                    // The fifth wheel is read through the sensors' own action output, as the
                    // exercise sees it.
                    var check = sensors.Fsm.States.SelectMany(s => s.Actions).OfType<TellaDor.PlayMaker.Actions.IsFifthWheelOpen>().First();
                    Func<bool> open = () => check.FifthWheelOpen.Value;
                    UnityHost.Run(2);
                    Assert.Equal((true, false), (fifthWheel.IsCoupled, open()));

                    Device.Press(RewiredActions.Breakdown_Break_Fifth_Wheel);
                    UnityHost.Run(2);
                    Assert.Equal((false, true), (fifthWheel.IsCoupled, open()));
                    Device.Press(RewiredActions.Breakdown_FixAll);
                    UnityHost.Run(2);
                    Assert.Equal((true, false), (fifthWheel.IsCoupled, open()));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        private static void StartEngine(DataBus bus)
        {
            Device.SetButton(RewiredActions.Vehicle_Key, true);
            UnityHost.Run(3);
            Device.SetButton(RewiredActions.Vehicle_Key, false);
            Engine(bus, 800f);
            UnityHost.Run(130);
        }

        private static void Engine(DataBus bus, float rpm)
        {
            // The channel holds an int with the rpm scaled by 1000: 800 rpm is written as 800000.
            bus.Set(Channel.Vehicle, VehicleData.EngineRpm, (int)(rpm * 1000f));
            // Any positive rpm counts as the engine working.
            bus.Set(Channel.Vehicle, VehicleData.EngineWorking, rpm > 0f ? 1 : 0);
        }
    }
}
