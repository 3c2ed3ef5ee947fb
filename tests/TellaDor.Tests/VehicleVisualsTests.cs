using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The visuals of the user vehicle behind the checks: its lights, its descriptors' validation and what the instructor
    // post sees of it.
    public class VehicleVisualsTests
    {
        // In a free practice the truck's lights follow its switches while they are on (the dipped beams, the side
        // lights), the brake pedal lights the brake lights, and the hazard lights blink. A lights breakdown (its button)
        // keeps the headlights off while their switch is on, the side lights still work; the repair gives them back.
        [Fact]
        public void TheTrucksLightsFollowItsSwitchesBrakeAndBreakdown()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var truck = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var lights = truck.Model3D.GetComponentInChildren<VehicleLightsDescriptor>();
                    UnityHost.Run(5);
                    // After five frames with no switch on, no beam, side or brake light is lit.
                    Assert.All(lights.BeamLights.Concat(lights.PositionLights).Concat(lights.BrakeLights), l => Assert.False(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                    Device.SetButton(RewiredActions.Lights_Sidelight, true);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights.Concat(lights.PositionLights), l => Assert.True(l.enabled));
                    // Only the dipped beams' switch is on, so the full beams stay off.
                    Assert.All(lights.FullBeamLights, l => Assert.False(l.enabled));

                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0.8f);
                    UnityHost.Run(2);
                    Assert.All(lights.BrakeLights, l => Assert.True(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Emergency_Lights, true);
                    // Ninety frames are sampled one by one: a blink must show both states within
                    // them.
                    var hazard = Enumerable.Range(0, 90).Select(i => { UnityHost.Frame(); return lights.RearEmergencyLights[0].enabled; }).ToList();
                    Assert.Contains(true, hazard);
                    Assert.Contains(false, hazard);

                    // Breakdown and repair are presses, while the lights' switches stay held with
                    // SetButton.
                    Device.Press(RewiredActions.Breakdown_Break_Lights);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.False(l.enabled));
                    // The breakdown reaches the headlights only; the side lights keep following
                    // their switch.
                    Assert.All(lights.PositionLights, l => Assert.True(l.enabled));
                    Device.Press(RewiredActions.Breakdown_FixAll);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.True(l.enabled));

                    // After the repair the headlights follow their switch again: off turns them
                    // off.
                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, false);
                    UnityHost.Run(2);
                    Assert.All(lights.BeamLights, l => Assert.False(l.enabled));
                }
                finally
                {
                    // Input state is shared between tests, so it is reset even when an assertion
                    // fails.
                    ReInput.Reset();
                }
            }
        }

        // The host validates the descriptors of the vehicle database's prefabs as the editor does when it loads them:
        // all of them pass. A descriptor with a part left empty (the dumper's dump axis) and a motor vehicle root that
        // lacks its sensors each report what is missing.
        [Fact]
        public void TheVehiclesDescriptorsReportThePartsLeftEmpty()
        {
            using (var program = new RunningProgram(true))
            {
                // The check runs as the host starts: its log line must report no failure.
                Assert.Contains(program.Log, l => l.StartsWith("VehicleDescriptors ") && l.EndsWith(" descriptors validated, 0 failed"));

                var database = ((Component)program.Resolve<IVehicleDatabaseService>()).gameObject;
                var pieces = program.Resolve<IVehicleDatabaseService>().PiecesCollection;
                // Exactly one motor vehicle holds a dumper descriptor; inactive children are
                // searched too.
                var dumper = pieces.MotorVehicles.Select(m => m.rootPrefab.GetComponentInChildren<DumperDescriptor>(true)).Single(d => d != null);
                // The axis is kept so it can be put back at the end.
                var axis = dumper.dumpAxis;
                var sensors = pieces.MotorVehicles[0].rootPrefab.GetComponent<VehicleDynamics.Sensor.SensorController>();
                dumper.dumpAxis = null;
                // The root is a prefab asset, so destroying one of its components needs
                // allowDestroyingAssets.
                Object.DestroyImmediate(sensors, true);

                // Two faults were made above: the empty dump axis and the missing sensors.
                Assert.Equal(2, VehicleVisuals.ValidateDescriptors(database));
                Assert.Contains("VehicleDescriptors DumperParts (DumperDescriptor): GameObject: DumperParts Component: DumperDescriptor\nField dumpAxis (Transform) is null", program.Log);
                Assert.Contains("VehicleDescriptors RigidTruck (MotorVehicleRootValidator): SensorController not found", program.Log);
                dumper.dumpAxis = axis;
            }
        }

        // The instructor post (STPI) follows a simulator's exercise (the test plays the simulator: a UNet server on a
        // loopback port, which spawns its truck's physics root and model, copies of the database's prefabs, as its host
        // spawns its scene's net objects). The simulator's vehicle info names them: the instructor post makes its copies,
        // learns the student's vehicle (RemoteStaticInfo, the truck of its database) and its graphic vehicle, whose
        // transform follows the simulator's streams, and its lights, which hang from it and follow the simulator's lights
        // streams. A vehicle info whose objects it has not spawned is left aside.
        [Fact]
        public void TheInstructorPostSeesTheStudentsTruckAndFollowsIt()
        {
            var data = InstructorTests.InstructorData();
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    InstructorTests.FollowSimulatorsExercise(program, port);
                    // (In this process the instructor post's server handlers stand on the simulator's server: the test's come after.)
                    var infos = new List<MotorVehicleInitNetMessage>();
                    NetworkServer.RegisterHandler((short)NetMessageType.VEHICLE_INFO, m => infos.Add(m.ReadMessage<MotorVehicleInitNetMessage>()));

                    var vehicles = program.Scene.Resolve<IVehicleService>();
                    // Counts the post's remote vehicle events; exactly one is expected, for the
                    // spawned truck only.
                    var remote = 0;
                    vehicles.OnRemoteVehicle += () => remote++;
                    var truck = program.Resolve<IVehicleDatabaseService>().PiecesCollection.MotorVehicles[0];
                    // A vehicle info of objects that the simulator has not spawned: nothing yet.
                    NetworkServer.SendToAll((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(new NetworkInstanceId(900), new NetworkInstanceId(901), "RIGID_TRUCK", 0, new List<Id>()));
                    // Ten frames let the info be handled; the post must still have no student
                    // vehicle.
                    UnityHost.Run(10);
                    Assert.Null(vehicles.RemoteStaticInfo);

                    // The simulator's truck (its objects live in the simulator: built as assets here, they run nothing).
                    var root = UnityHost.BuildAsset(() => Object.Instantiate(truck.rootPrefab));
                    var model = UnityHost.BuildAsset(() => Object.Instantiate(truck.model3DPrefab, new Vector3(120f, 2f, -45f), Quaternion.identity));
                    NetworkServer.Spawn(root);
                    NetworkServer.Spawn(model);
                    var ids = (root.GetComponent<NetworkIdentity>().netId, model.GetComponent<NetworkIdentity>().netId);
                    // The info is sent only once the post holds the model's copy, since an info
                    // naming unknown objects is left aside.
                    Assert.True(NetworkTests.RunUntil(() => ClientScene.FindLocalObject(ids.Item2) != null));
                    NetworkServer.SendToAll((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(ids.Item1, ids.Item2, "RIGID_TRUCK", 1, new List<Id> { Id.Puncture }));
                    Assert.True(NetworkTests.RunUntil(() => remote == 1));
                    Assert.Equal("RIGID_TRUCK", vehicles.RemoteStaticInfo.MenuKey);
                    // It answers each vehicle info with its own vehicle's (the instructor's truck).
                    Assert.True(NetworkTests.RunUntil(() => infos.Count == 2));
                    Assert.Equal("RIGID_TRUCK", infos[1].MenuKey);
                    var graphic = vehicles.RemoteMotorVehicle.GraphicVehicle;
                    Assert.Same(ClientScene.FindLocalObject(ids.Item2), graphic);
                    Assert.Equal(new Vector3(120f, 2f, -45f), graphic.transform.position);

                    // The simulator's truck drives on: its model's streams move the instructor post's.
                    var sync = model.GetComponent<TransformSync>();
                    // Eleven samples move x from 120 to 130, at 0.0 to 1.0 seconds, with six
                    // frames between them.
                    for (var i = 0; i <= 10; i++)
                    {
                        model.transform.position = new Vector3(120f + i, 2f, -45f);
                        sync.SendTransforms(0.1f * i);
                        UnityHost.Run(6);
                    }
                    // The post first passes the midway point, then sixty more frames let it settle
                    // on the last sample, x = 130.
                    Assert.True(NetworkTests.RunUntil(() => graphic.transform.position.x > 125f));
                    UnityHost.Run(60);
                    Assert.Equal(new Vector3(130f, 2f, -45f), graphic.transform.position);

                    // The simulator's truck lights (a net object of their own under its model, live: their sync follows a
                    // lights controller, here the instructor scene's, whose switches and brake pedal the test works) reach the instructor post:
                    // its copy of them hangs from its copy of the truck and lights what the simulator's lights show.
                    var controller = program.Scene.Resolve<IVehicleLightsController>();
                    // The lights' sync follows this controller, so the lights are spawned only
                    // once it is ready, within sixty frames.
                    Assert.True(UnityHost.RunUntil(() => controller.IsReady, 60));
                    // The lights are copied under the simulator's model, so the post must hang its
                    // copy under its own copy of the truck.
                    var simulatorLights = Object.Instantiate(truck.model3DPrefab.GetComponentInChildren<VehicleLightsSync>(true).gameObject, model.transform);
                    program.Scene.InjectGameObject(simulatorLights);
                    UnityHost.Run(2);
                    NetworkServer.Spawn(simulatorLights);
                    var lightsId = simulatorLights.GetComponent<NetworkIdentity>().netId;
                    // The wait ends only when the copy exists and hangs from the graphic vehicle.
                    Assert.True(NetworkTests.RunUntil(() => ClientScene.FindLocalObject(lightsId)?.transform.parent == graphic.transform));
                    var remoteLights = ClientScene.FindLocalObject(lightsId).GetComponent<VehicleLightsDescriptor>();
                    Assert.NotSame(simulatorLights, remoteLights.gameObject);
                    Assert.All(remoteLights.BeamLights.Concat(remoteLights.BrakeLights), l => Assert.False(l.enabled));

                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0.8f);
                    Assert.True(NetworkTests.RunUntil(() => remoteLights.BeamLights.All(l => l.enabled) && remoteLights.BrakeLights.All(l => l.enabled)));
                    // Only the dipped beams and the brake were worked, so the full beams and side
                    // lights stay off.
                    Assert.All(remoteLights.FullBeamLights.Concat(remoteLights.PositionLights), l => Assert.False(l.enabled));
                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0f);
                    Assert.True(NetworkTests.RunUntil(() => !remoteLights.BrakeLights.Any(l => l.enabled)));
                    Assert.All(remoteLights.BeamLights, l => Assert.True(l.enabled));
                    // The simulator's own lights (with authority) leave the streams they send aside.
                    Assert.All(simulatorLights.GetComponent<VehicleLightsDescriptor>().BeamLights, l => Assert.False(l.enabled));
                }
                finally
                {
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                    ReInput.Reset();
                }
            }
        }

        // The instructor's overheating button makes the truck's engine smoke over it (the smoke's particles, created
        // once, play); the repair stops them, and a second overheating plays the same smoke again. The dumper, whose model
        // holds no smoke, overheats without any.
        [Fact]
        public void TheTrucksOverheatedEngineSmokesUntilTheRepair()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var truck = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    Device.Press(RewiredActions.Breakdown_Overheating);
                    UnityHost.Run(2);
                    // The smoke is looked up only after the overheating, since its particles are
                    // created then.
                    var smoke = truck.Model3D.GetComponentInChildren<ParticleSystem>();
                    Assert.True(smoke.isPlaying);
                    Assert.True(smoke.emission.enabled);
                    Assert.Equal(TellaDor.Host.VehicleVisuals.EngineSmokePosition, smoke.transform.parent.localPosition);

                    Device.Press(RewiredActions.Breakdown_FixAll);
                    UnityHost.Run(2);
                    Assert.False(smoke.isPlaying);
                    Assert.False(smoke.emission.enabled);
                    Device.Press(RewiredActions.Breakdown_Overheating);
                    UnityHost.Run(2);
                    // A second overheating reuses the first smoke: it is the only particle system
                    // under the model.
                    Assert.Same(smoke, truck.Model3D.GetComponentsInChildren<ParticleSystem>().Single());
                    Assert.True(smoke.isPlaying);
                    // The exercise is ended before the next free practice starts with the dumper.
                    program.EndExercise();

                    program.StartFreePractice(("VEHICLE_TYPE", Machinery.Dumper));
                    var dumper = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    Device.Press(RewiredActions.Breakdown_Overheating);
                    UnityHost.Run(2);
                    // The breakdown is active even though the dumper shows no smoke.
                    Assert.Contains(dumper.BreakdownController.GetBrokendowns(), b => b.Id == Id.Overheating);
                    Assert.Empty(dumper.Model3D.GetComponentsInChildren<ParticleSystem>());
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The motorcycle's police lights: the siren's switch lights nothing while the key is off; with the contact on
        // they blink, left and right in turn; released, they go off, and the kill switch (the ignition off) stops them too;
        // the kill switch released, they blink again until the exercise's end, which stops them.
        [Fact]
        public void TheMotorcyclesPoliceLightsBlinkWithTheSirenWhileTheContactIsOn()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", "MOTORCYCLE"));
                    var police = program.Scene.Resolve<IVehicleService>().MainVehicle.Model3D.GetComponentInChildren<PoliceLightHandler>();
                    var left = police.LeftLight[0];
                    var right = police.RightLight[0];

                    // With the key off, the siren's switch held for sixty frames lights nothing.
                    Device.SetButton(RewiredActions.Lights_PoliceSiren, true);
                    UnityHost.Run(60);
                    Assert.False(police._blinking);
                    Assert.False(left.enabled || right.enabled);
                    Device.SetButton(RewiredActions.Lights_PoliceSiren, false);
                    UnityHost.Run(2);

                    // A three-frame press of the key turns the contact on, and it stays on after
                    // release.
                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    UnityHost.Run(3);
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    Device.SetButton(RewiredActions.Lights_PoliceSiren, true);
                    // Over ninety frames the sides take turns: each is lit alone at some point,
                    // and never both at once.
                    var sides = Enumerable.Range(0, 90).Select(i => { UnityHost.Frame(); return (left.enabled, right.enabled); }).ToList();
                    Assert.Contains((true, false), sides);
                    Assert.Contains((false, true), sides);
                    Assert.DoesNotContain((true, true), sides);

                    Device.SetButton(RewiredActions.Lights_PoliceSiren, false);
                    UnityHost.Run(2);
                    Assert.False(left.enabled || right.enabled);

                    Device.SetButton(RewiredActions.Lights_PoliceSiren, true);
                    UnityHost.Run(40);
                    Assert.True(police._blinking);
                    // The kill switch turns the ignition off, which must stop the blinking even
                    // with the siren still on.
                    Device.SetButton(RewiredActions.Motorcycle_KillSwitch, true);
                    UnityHost.Run(40);
                    Assert.False(police._blinking);
                    Assert.False(left.enabled || right.enabled);

                    Device.SetButton(RewiredActions.Motorcycle_KillSwitch, false);
                    UnityHost.Run(40);
                    Assert.True(police._blinking);
                    program.EndExercise();
                    // After the exercise's end the left light's state stays the same over ninety
                    // frames, so the blinking has stopped.
                    var leftOn = Enumerable.Range(0, 90).Select(i => { UnityHost.Frame(); return police.leftLightOn; }).ToList();
                    Assert.Single(leftOn.Distinct());
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }
    }
}
