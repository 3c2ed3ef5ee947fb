using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.HUD;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.RemoteFile;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The scene services of a free practice behind the checks (host/SceneServices.cs): the cameras, the rearview mirrors,
    // the frame rate service and the telemetry. The engine's part (the speed it reports on its data bus) and the frame
    // rate of the machine (the frames' length) are played by the test, as are the values of the live data bus, which the
    // vehicle's bus writers would write.
    public class SceneServicesTests : IDisposable
    {
        // The Rewired action that switches the map layout (MapSystemInput's).
        private const int MapLayoutAction = 358;

        // The training server forgets the student that a program logged in, whom the next program would find logged in.
        public SceneServicesTests()
        {
            SocratesServer.Reset();
        }

        public void Dispose()
        {
            SocratesServer.Reset();
            // Rewired's static state is reset as well, so the next test's program starts its input
            // afresh.
            ReInput.Reset();
        }

        // The camera service puts the driver's camera on the truck's driving pivot; the camera buttons take it to the
        // truck's external cameras in turn (back to the first after the last), to a scene camera, and back to the driving
        // pivot; a pivot type that has no pivots (traffic) leaves it where it is.
        [Fact]
        public void TheCameraButtonsTakeTheDriversCameraFromPivotToPivot()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var cameras = program.Scene.Resolve<IAWSCameraService>();
                var changes = new List<PIVOT_TYPE>();
                cameras.OnCameraPivotChanged += (camera, pivot, type) => changes.Add(type);
                Assert.Equal(("DrivingPivot", "DrivingPivot"), (cameras.CurrentPivot.name, cameras.MainCamera.parent.name));

                var pivots = new List<string>();
                foreach (var button in new[] { RewiredActions.Camera_External, RewiredActions.Camera_External, RewiredActions.Camera_External, RewiredActions.Camera_Scene, RewiredActions.Camera_Traffic })
                {
                    Device.Press(button);
                    pivots.Add(cameras.CurrentPivot.name);
                }
                // The three external presses go rear, right, rear: the truck has two external
                // pivots, so the third press wraps to the first.
                Assert.Equal(new[] { "ExternalPivotRear", "ExternalPivotRight", "ExternalPivotRear", "ScenePivot1", "ScenePivot1" }, pivots);
                // The camera stays where the scene pivot put it, since the traffic press didn't
                // move it.
                Assert.Equal(new Vector3(100f, 15f, -60f), cameras.MainCamera.position);
                Assert.Contains("AWSCameraService No TRAFFIC pivot for MAIN", program.Log);

                Device.Press(RewiredActions.Camera_Driving);
                Assert.Same(cameras.CurrentPivot.transform, cameras.MainCamera.parent);
                // There are five events for six presses: the traffic press finds no pivot and
                // raises none, and the driving press raises the last one.
                Assert.Equal(new[] { PIVOT_TYPE.EXTERNAL, PIVOT_TYPE.EXTERNAL, PIVOT_TYPE.EXTERNAL, PIVOT_TYPE.SCENE, PIVOT_TYPE.DRIVING }, changes);
            }
        }

        // The input service reads the controls through its filters and mappers: the belt's push button works as a
        // switch, the key button turns the key to contact and, held, to start, which the truck's ignition follows (the
        // key mapper's virtual controller). While the driver adjusts a mirror the camera maps are off, so the camera
        // buttons do nothing until the mirror's popup closes (5 s).
        [Fact]
        public void TheInputServiceReadsTheControlsThroughItsFiltersMappersAndMaps()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var input = program.Resolve<IInputService>();
                var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                var ignition = truck.GetInteriorComponent<IIgnitionController>();

                Device.Press(RewiredActions.Vehicle_Belt);
                // Press releases the button, yet the belt still reads as pressed: its filter makes
                // it work as a switch.
                Assert.True(input.GetButton(RewiredActions.Vehicle_Belt));
                Device.SetButton(RewiredActions.Vehicle_Key, true);
                UnityHost.Run(3);
                Assert.Equal((true, true), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));
                Assert.NotEqual(IgnitionState.Off, ignition.Status);
                Device.SetButton(RewiredActions.Vehicle_Key, false);
                UnityHost.Run(2);
                // After release the key falls back from start to contact: Key1 stays on and Key2
                // goes off.
                Assert.Equal((true, false), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));

                var cameras = program.Scene.Resolve<IAWSCameraService>();
                Device.Press(RewiredActions.Vehicle_ChangeRearview);
                // This press comes while the mirror's popup is up, so the camera map is off and
                // the pivot stays.
                Device.Press(RewiredActions.Camera_External);
                Assert.Equal("DrivingPivot", cameras.CurrentPivot.name);
                // 300 frames of 1/60 s make the popup's 5 s; only after that is the camera map on
                // again.
                UnityHost.Run(300);
                Device.Press(RewiredActions.Camera_External);
                Assert.Equal("ExternalPivotRear", cameras.CurrentPivot.name);
                Assert.Equal(new[] { "InputMapSystem Map Camera disabled", "InputMapSystem Map Camera enabled" }, program.Log.Where(l => l.StartsWith("InputMapSystem Map")));
            }
        }

        // The mirror button selects the left mirror, then the right one (their descriptions pop up), whose camera the
        // adjustment axes turn at 1.5 degrees a second; the mirror check finds the primary (left) mirror in place, then,
        // after the random regulation has put it out, not.
        [Fact]
        public void TheMirrorsAreSelectedAdjustedAndChecked()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var mirrors = program.Scene.Resolve<IRearviewService>().GetRearviewCameras();
                Assert.Equal(new[] { "RearviewLeft", "RearviewRight" }, mirrors.Select(camera => camera.transform.parent.name));
                Assert.Equal("RearviewRight", mirrors[1].targetTexture.name);

                Device.Press(RewiredActions.Vehicle_ChangeRearview);
                Assert.Contains("PseudoSimescarGUIService Popup [DefaultBlockSmallPopupPrefab] : Locution_RearviewLeft", program.Log);
                Device.SetAxis(RewiredActions.Rearviews_HorizontalAdjustment, 1f);
                // One second at full axis is 1.5 degrees, which is the yaw asserted below.
                UnityHost.Run(60);
                Device.SetAxis(RewiredActions.Rearviews_HorizontalAdjustment, 0f);
                Device.Press(RewiredActions.Vehicle_ChangeRearview);
                Assert.Contains("RearviewCamera Activating rearview[RearviewRight]", program.Log);
                Device.SetAxis(RewiredActions.Rearviews_VerticalAdjustment, -1f);
                // 120 frames of 1/60 s at -1 turn the right mirror down by 3 degrees. Unity
                // reports the angle within 0 to 360, so -3 reads 357.
                UnityHost.Run(120);
                Device.SetAxis(RewiredActions.Rearviews_VerticalAdjustment, 0f);
                UnityHost.Run(2);
                Assert.Equal(1.5f, mirrors[0].transform.localEulerAngles.y, 1);
                Assert.Equal(357f, mirrors[1].transform.localEulerAngles.x, 1);

                Device.Press(RewiredActions.Rearviews_CheckMirrorRegulation);
                Device.Press(RewiredActions.Rearviews_RandomMirrorRegulation);
                Device.Press(RewiredActions.Rearviews_CheckMirrorRegulation);
                Assert.Equal(new[] { "TRUE", "FALSE" }, program.Log.Where(l => l == "TRUE" || l == "FALSE"));
            }
        }

        // The mirrors' cameras render through the frame rate service: the primary (left) one at the interval of its
        // priority, the secondary (right) one only while the truck is slow. At 60 frames a second both render in each
        // frame (the service's two loops each render the left one); at 25 the left one renders every 0.1 s and the right
        // one every 0.25 s; at speed the right one stops.
        [Fact]
        public void TheFrameRateServiceRendersTheMirrorsAtIntervalsThatFollowTheFrameRate()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var frameRate = program.Scene.Resolve<IFrameRateService>();
                var mirrors = program.Scene.Resolve<IRearviewService>().GetRearviewCameras();
                var bus = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.data;
                Func<int, int, int[]> renders = (framesPerSecond, frames) =>
                {
                    var before = mirrors.Select(camera => camera.renderCount).ToArray();
                    for (var i = 0; i < frames; i++)
                    {
                        UnityHost.Frame(1f / framesPerSecond);
                    }
                    return mirrors.Select((camera, i) => camera.renderCount - before[i]).ToArray();
                };

                // The first 120 frames are thrown away, so the counts below start from a settled
                // 60 frames a second.
                renders(60, 120);
                // The left mirror renders twice a frame, once in each loop; the right one renders
                // once.
                Assert.Equal(new[] { 120, 60 }, renders(60, 60));
                Assert.Equal(60, frameRate.CurrentFps);
                // One second at 25 frames a second is thrown away, so the service sees the new
                // rate.
                renders(25, 25);
                // Frames are 0.04 s apart, so an interval of 0.1 s ends every third frame (0.12
                // s). That happens about 16 times in the 2 s of 50 frames, and the left mirror
                // renders in both loops each time, hence 30 to 36. An interval of 0.25 s ends
                // every seventh frame (0.28 s), which happens 7 or 8 times.
                var slow = renders(25, 50);
                Assert.Equal(24, frameRate.CurrentFps);
                Assert.InRange(slow[0], 30, 36);
                Assert.InRange(slow[1], 7, 8);

                // The bus holds speed in thousandths of a metre a second: 20000 is 20 m/s, or 72
                // km/h.
                bus.Set(Channel.Vehicle, VehicleData.Speed, 20000);
                // The count is taken at 60 frames a second again, so only the speed stops the
                // right mirror from rendering.
                Assert.Equal(0, renders(60, 60)[1]);
            }
        }

        // The telemetry of the truck is written once a second to Temp/telemetry_<SessionID>.smkt, read from the data
        // bus (a channel that it doesn't hold reads -1, and is no value), and sent on: the channels that the truck's
        // Babel board takes (speed, engine speed, gear) to the board, and all of them to the instructor post.
        [Fact]
        public void TheTelemetryIsWrittenEachSecondAndSentToTheBoardAndTheInstructorPost()
        {
            // The board must count as connected before the program starts, for the output
            // installer to find it. The finally block takes it away, so later programs start
            // without it.
            BabelDevice.Connected = true;
            SimulatorNetwork.Port = NetworkTests.FreePort();
            NetworkClient pi = null;
            try
            {
                // setUp clears what the devices kept from earlier programs before the first frame,
                // so the asserts see this program's commands only.
                using (var program = new RunningProgram(true, setUp: ForgetTheDevicesCommands))
                {
                    program.StartFreePractice();
                    pi = new NetworkClient();
                    var received = new List<TelemetryNetMessage>();
                    pi.RegisterHandler((short)NetMessageType.TELEMETRY, m => received.Add(m.ReadMessage<TelemetryNetMessage>()));
                    pi.Connect("127.0.0.1", SimulatorNetwork.Port);
                    Assert.True(NetworkTests.RunUntil(() => pi.isConnected));
                    // The instructor post's scene is ready: it tells the simulator, which sends it the telemetry from then on.
                    pi.Send(MsgType.Ready, new EmptyNetMessage());
                    // What the engine reports on the truck's bus (72 km/h, 1400 rpm, third gear), which the bus writers
                    // put on the data bus.
                    var bus = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.data;
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 20000);
                    // 1400000 reads as 1400 rpm, in thousandths like the speed; the gear is a
                    // plain number.
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 1400000);
                    bus.Set(Channel.Vehicle, VehicleData.GearboxGear, 3);
                    // 150 frames are 2.5 s, enough for the rows at 0 s and 1 s after the header;
                    // lines[2] is the row at 1 s.
                    UnityHost.Run(150);

                    // The file is named after the session ID that the context service holds.
                    var lines = File.ReadAllLines("Temp/telemetry_" + program.Resolve<IContextService>().GetVariableValue<string>("SessionID") + ".smkt");
                    var header = lines[0].Split(';').ToList();
                    Assert.Equal(("Timestamp", "Replay"), (header.First(), header.Last()));
                    var second = lines[2].Split(';');
                    // Belt_T is a channel the bus doesn't hold, so its column holds -1.
                    Assert.Equal(("1", "72", "1400", "3", "-1"), (second[0], second[header.IndexOf("Speed")], second[header.IndexOf("MotorRotation")], second[header.IndexOf("GearShift")], second[header.IndexOf("Belt_T")]));
                    Assert.Equal((72f, 1400f, 3f), (BabelDevice.Values[BabelSignal.Speed], BabelDevice.Values[BabelSignal.MotorRotation], BabelDevice.Values[BabelSignal.GearShift]));
                    var last = received.Last();
                    Assert.Equal(72f, last.values[Array.IndexOf(last.ids, TelemetryId.Velocity.Id)]);

                    var global = program.Resolve<IGlobalTelemetryService>();
                    float belt;
                    // The belt reads -1 on the bus, which the global telemetry takes as no value,
                    // so TryGetValue fails.
                    Assert.Equal((1400f, false), (global.GetValue(TelemetryId.RPM), global.TryGetValue(TelemetryId.Belt, out belt)));
                    Assert.NotNull(global.VehicleInfo);
                }
            }
            finally
            {
                // The client shuts down and the port goes back to the default, which
                // RunningProgram replaces with a free port for the next program.
                pi?.Shutdown();
                BabelDevice.Connected = false;
                SimulatorNetwork.Port = SimulatorNetwork.DefaultPort;
            }
        }
        // The instructor's actions reach the simulator as Rewired actions, which its proxies (PIInputProxyInstaller) turn
        // into commands: in Cityland, the traffic's intensity (the exercise's modified parameter; up from the highest it
        // stays), the obstacles' distance (told to the instructor post) and a pedestrian there ahead (Traffic's); the
        // map layout between the driving and the instructor's one; with a product that has the alcohol and tiredness
        // levels, those of the driver's view (its effect's material and the modified parameters).
        [Fact]
        public void TheInstructorsActionsBecomeTrafficLayoutAndDriversViewCommands()
        {
            // The product flags go into a copy of the data, so other tests keep the unchanged
            // product configuration.
            var data = TempDataFolder.CopyOfData();
            TempDataFolder.AddParams(data, "products/product_config_ST.xml", "<Param key=\"Product_Has_BreathalyzerLevel\" value=\"true\" /><Param key=\"Product_Has_TirednessLevel\" value=\"true\" />");
            SimulatorNetwork.Port = NetworkTests.FreePort();
            NetworkClient pi = null;
            try
            {
                using (var program = new RunningProgram(true, data))
                {
                    program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                    pi = new NetworkClient();
                    var distances = new List<float>();
                    pi.RegisterHandler((short)NetMessageType.PI_SPAWNDISTANCE, m => distances.Add(m.ReadMessage<CrossingSpawnDistanceNetMessage>().distance));
                    pi.Connect("127.0.0.1", SimulatorNetwork.Port);
                    Assert.True(NetworkTests.RunUntil(() => pi.isConnected));
                    var parameters = program.Resolve<IContextService>().ModifiedExerciseParameteres;

                    Device.Press(PIMessageId.PI_TRAFFICMANY);
                    // Many sets the highest intensity, so Up leaves it at 1.00; one Down then
                    // gives 0.66.
                    Device.Press(PIMessageId.PI_TRAFFINTENSITYUP);
                    Assert.Equal("1.00", parameters["TRAFFIC_INTENSITY"]);
                    Device.Press(PIMessageId.PI_TRAFFINTENSITYDOWN);
                    Assert.Equal("0.66", parameters["TRAFFIC_INTENSITY"]);
                    Device.Press(PIMessageId.PI_TRAFFICOBSTACLEEASY);
                    Device.Press(PIMessageId.PI_TRAFFICOBSTACLEUP);
                    // The distances arrive over the network, so the test waits for both: 100 for
                    // easy, then 50 after Up.
                    Assert.True(NetworkTests.RunUntil(() => distances.Count == 2));
                    Assert.Equal(new[] { 100f, 50f }, distances);
                    Device.Press(PIMessageId.PI_PEDESTRIAN);
                    var pedestrian = Object.FindObjectOfType<CrossingEntityMovement>();
                    // The pedestrian appears at the 50 m that the last obstacle command set.
                    Assert.Equal((TCrossingEntityType.pedestrian, 50f), (pedestrian.Type, pedestrian.transform.position.x));

                    Device.Press(MapLayoutAction);
                    // The first press enables the driving layout and the second the instructor's;
                    // the log keeps them in that order.
                    Device.Press(MapLayoutAction);
                    Assert.Equal(new[] { "InputMapSystem Layout enabled: Driving", "InputMapSystem Layout enabled: Instructor" }, program.Log.Where(l => l.StartsWith("InputMapSystem Layout")));

                    var view = program.Scene.Resolve<IAWSCameraService>().MainLogicCamera.EnvironmentCameras[0].GetComponent<UserBehavior>().m_Mat;
                    Device.Press(PIMessageId.PI_BREATHALYZERHIGH);
                    Assert.Equal(("HIGH", 0.05f), (parameters["BREATHALYZER_LEVEL"], view.GetFloat("_RGBShiftFactor")));
                    // Prev takes the breathalyzer down from HIGH to MEDIUM. With tiredness also at
                    // MEDIUM, the shift factor reads 0.025, half the HIGH value.
                    Device.Press(PIMessageId.PI_BREATHALYZERPREV);
                    Device.Press(PIMessageId.PI_TIREDNESSMEDIUM);
                    Assert.Equal(("MEDIUM", "MEDIUM", 0.025f), (parameters["BREATHALYZER_LEVEL"], parameters["TIREDNESS_LEVEL"], view.GetFloat("_RGBShiftFactor")));
                }
            }
            finally
            {
                pi?.Shutdown();
                SimulatorNetwork.Port = SimulatorNetwork.DefaultPort;
            }
        }

        // The spawn buttons respawn the truck in Testland: at its second spawn point (the buttons count from the first,
        // the default one), not at a third that Testland lacks, then 50 m ahead of it and 30 m behind.
        [Fact]
        public void TheSpawnButtonsRespawnTheTruckAtAPointOrADistance()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                Assert.True(UnityHost.RunUntil(() => truck.position == new Vector3(120f, 2f, -45f), 60));

                // The buttons count from the default point, so On1 takes the truck to the second
                // point.
                Device.Press(RewiredActions.Debug_SpawnStudentOn1);
                Assert.True(UnityHost.RunUntil(() => truck.position == new Vector3(120f, 2f, 55f), 10));
                Device.Press(RewiredActions.Debug_SpawnStudentOn2);
                // Debug_SpawnStudentOn2 asks for a third point, which Testland lacks; the service
                // logs that and the truck stays where it is.
                Assert.Contains("VehicleSpawnerService No spawn point to spawn the vehicle at", program.Log);
                Device.Press(RewiredActions.Debug_SpawnInFrontStudent);
                // The truck heads at 90 degrees, along +x. So 50 m ahead of (120, 2, 55) is x 170,
                // and 30 m behind that is x 140.
                Assert.True(UnityHost.RunUntil(() => truck.position == new Vector3(170f, 2f, 55f), 10));
                Device.Press(RewiredActions.Debug_SpawnBehindStudent);
                Assert.True(UnityHost.RunUntil(() => truck.position == new Vector3(140f, 2f, 55f), 10));
                Assert.Equal(90f, truck.eulerAngles.y, 3);
            }
        }
        // With the Babel board and the 3DOF platform plugged in, the output service starts the platform (command 1 until
        // it answers) and the force feedback; in the exercise the truck's feedback drives them from its sensors: the
        // wheel's self-aligning torque follows the speed (72 km/h of 200: 0.36), the platform takes the accelerations
        // and rotation, and starts from its initial position.
        [Fact]
        public void TheOutputServiceDrivesTheMotionPlatformAndTheForceFeedbackFromTheTruck()
        {
            BabelDevice.Connected = Platform3DOFDevice.Connected = true;
            try
            {
                using (var program = new RunningProgram(true, setUp: ForgetTheDevicesCommands))
                {
                    Assert.Contains("Output Installer Babel Found. Status 0. Installing Output for 3DOF. Platform Controller: PlatformService", program.Log);
                    // A single command 1 went out before the platform answered; its status is then
                    // 1.
                    Assert.Equal(new[] { "Start3DOF", "SendCommand3DOF 1 0" }, Platform3DOFDevice.Sent);
                    Assert.Equal(1, Platform3DOFDevice.Status);
                    program.StartFreePractice();
                    UnityHost.Run(10);
                    // Before any motion, the wheel and the platform get the middle value 0.5.
                    Assert.Equal(new[] { "FFB_setActive 1", "FFB_setLock 0", "FFB_setVehicleStarted 1", "FFB_updateWheelParameters 0.5 0.5 0.5" },
                        BabelDevice.Sent.Where(c => c.StartsWith("FFB_set") || c.StartsWith("FFB_updateWheel")));
                    Assert.Contains("UpdateMotion3DOF 0.5 0.5 0.5 0.5 0.5", Platform3DOFDevice.Sent);

                    // The lists are cleared so the asserts below see only what follows the speed
                    // change.
                    BabelDevice.Sent.Clear();
                    Platform3DOFDevice.Sent.Clear();
                    var truck = (MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics;
                    truck.VehicleBase.data.Set(Channel.Vehicle, VehicleData.Speed, 20000);
                    UnityHost.Run(10);
                    // The self-aligning torque is the speed over 200, so 72 km/h gives 0.36; the
                    // other four values stay at 0.
                    Assert.Equal("FFB_updateDynamicParameters 0.36 0 0 0 0", BabelDevice.Sent.Last(c => c.StartsWith("FFB_updateDynamicParameters")));
                    Assert.Contains(Platform3DOFDevice.Sent, c => c.StartsWith("UpdateMotion3DOF"));
                    Assert.Contains("StopRumble3DOF", Platform3DOFDevice.Sent);
                }
            }
            finally
            {
                BabelDevice.Connected = Platform3DOFDevice.Connected = false;
            }
        }

        // The product's platform controller can be the Babel board's bike platform: it starts through the board and
        // takes the pitch and the longitudinal acceleration. Without devices the output goes to the fake services: no
        // force feedback or platform command reaches a device.
        [Fact]
        public void TheBikePlatformIsTheProductsChoiceAndWithoutDevicesTheOutputIsFake()
        {
            var data = TempDataFolder.CopyOfData();
            TempDataFolder.AddParams(data, "products/product_config_ST.xml", "<Param key=\"Product_Platform_Controller\" value=\"ObrirexBikePlatform\" />");
            BabelDevice.Connected = Platform3DOFDevice.Connected = true;
            try
            {
                using (var program = new RunningProgram(true, data, ForgetTheDevicesCommands))
                {
                    Assert.Contains("Output Installer Babel Found. Status 0. Installing Output for 3DOF. Platform Controller: ObrirexBikePlatform", program.Log);
                    Assert.Contains("MP_sendCommand 1", BabelDevice.Sent);
                    program.StartFreePractice();
                    UnityHost.Run(10);
                    Assert.Contains(BabelDevice.Sent, c => c.StartsWith("MP_updateDynamicParameters"));
                    // The 3DOF platform gets nothing even though it is connected, because the
                    // product's controller is the board's bike platform.
                    Assert.Empty(Platform3DOFDevice.Sent);
                }
            }
            finally
            {
                BabelDevice.Connected = Platform3DOFDevice.Connected = false;
            }

            // The finally block above disconnected both devices, so this program installs the fake
            // output.
            using (var program = new RunningProgram(true, setUp: ForgetTheDevicesCommands))
            {
                Assert.Contains("Output Installer Output Editor Installer. Platform Output will be fake", program.Log);
                program.StartFreePractice();
                UnityHost.Run(10);
                Assert.DoesNotContain(BabelDevice.Sent, c => c.StartsWith("FFB_") || c.StartsWith("MP_"));
                Assert.Empty(Platform3DOFDevice.Sent);
            }
        }

        // The instructor post (product STPI) following a simulator's exercise in Cityland (the test plays the simulator, a
        // UNet server on a loopback port): its camera service makes the instructor's camera (PI) and the observation one
        // (PO), both on its truck's driving pivot. On the observation screen's minimap, a Ctrl+click on the road asks to
        // relocate the truck there, heading along the nearest lane: cancelled, the truck stays; accepted, it goes.
        [Fact]
        public void TheInstructorPostsCamerasAndMinimapRelocateItsTruck()
        {
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data");
            Directory.Move(TempDataFolder.CopyOfData("STPI"), data);
            UnityHost.DataPath = data;
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    InstructorTests.FollowSimulatorsExercise(program, port, parameters => parameters["SCENARIO"] = ExerciseChecks.Cityland);

                    var cameras = program.Scene.Resolve<IAWSPIPOCameraService>();
                    Assert.Equal(("DrivingPivot", "DrivingPivot"), (cameras.PICamera.parent.name, cameras.POCamera.parent.name));

                    var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                    Assert.Equal(Vector3.zero, truck.position);
                    // Cancel comes first, so the truck is still at the origin when checked; accept
                    // then moves it to within 1 cm of the clicked point.
                    foreach (var answer in new[] { DIALOG_SIGNAL.CANCEL, DIALOG_SIGNAL.ACCEPT })
                    {
                        CtrlClickOnTheMinimap(program.Scene.Resolve<IMiniMapService>().MiniMap.MinimapCamera, new Vector3(100f, 0f, 2f));
                        Assert.Contains("PseudoSimescarGUIService Popup [DefaultBlockPopupPrefab] Locution_0045: Locution_2057", program.Log);
                        SessionFsmsTests.Press(answer);
                        UnityHost.Run(10);
                        Assert.InRange(Vector3.Distance(answer == DIALOG_SIGNAL.ACCEPT ? new Vector3(100f, 0f, 2f) : Vector3.zero, truck.position), 0f, 0.01f);
                    }
                    // A heading of 90 degrees means the truck points along +x.
                    Assert.Equal(90f, truck.eulerAngles.y, 3);
                }
                finally
                {
                    // This runs in finally, so the UNet server and the network service stop even
                    // when an assert fails; a server left running would keep its loopback port for
                    // later tests.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // Ctrl+click on the minimap, on the observation screen (the second HUD monitor, right of the first), at the
        // point of the scenery.
        private static void CtrlClickOnTheMinimap(Camera minimap, Vector3 point)
        {
            var viewport = minimap.WorldToViewportPoint(point);
            // The viewport's 0 to 1 range is scaled to the minimap's pixels and moved right by one
            // screen width onto the second monitor. For example, viewport (0.5, 0.5) on a 400 by
            // 300 minimap with a 1920-wide screen gives (2120, 150).
            InputDevice.SetMousePosition(new Vector2(Screen.width + viewport.x * minimap.pixelRect.width, viewport.y * minimap.pixelRect.height));
            // Control goes down a frame before the mouse button and comes up with its release, so
            // the click is read with Control held.
            InputDevice.SetKey(KeyCode.LeftControl, true);
            UnityHost.Frame();
            InputDevice.SetMouseButton(0, true);
            UnityHost.Frame();
            InputDevice.SetMouseButton(0, false);
            InputDevice.SetKey(KeyCode.LeftControl, false);
            UnityHost.Frame();
        }

        // The remote file service of the instructor post (product STPI) behind the checks: at its start it deletes the
        // last sessions' downloads from Temp/ and indexes its share (Info.txt, a line for each replay whose header it
        // reads: a file that is no replay is left out). The replay list (not in the sources: the test does what it does)
        // lists the sessions of a simulator's share (this machine's, C:/\Telemetry under the working folder) and downloads
        // a session's replay and telemetry into Temp/; a session that the share lacks downloads nothing. The replays are
        // compressed, as the recorder leaves them; a header is read from a copy in the machine's temporary folder (%Temp%)
        // named after the path's last backslash, which here is that of C:/\Telemetry: the copy goes to %Temp%\Telemetry/.
        [Fact]
        public void TheInstructorPostIndexesListsAndDownloadsTheSessionsOfAShare()
        {
            // The working folder and Temp apply to the whole process, so both are saved here and
            // restored in finally.
            var previousFolder = Directory.GetCurrentDirectory();
            var previousTemp = Environment.GetEnvironmentVariable("Temp");
            var data = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data");
            Directory.Move(TempDataFolder.CopyOfData("STPI"), data);
            Directory.SetCurrentDirectory(Path.GetDirectoryName(data));
            var temp = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Temp");
            // The header copies go to %Temp%\Telemetry/, which must already exist.
            Directory.CreateDirectory(temp + "\\Telemetry");
            Environment.SetEnvironmentVariable("Temp", temp);
            try
            {
                var share = Directory.CreateDirectory(Path.Combine("C:", "\\Telemetry")).FullName;
                // The ID is a 9 followed by the clock's ticks from the ninth digit on, so each
                // run's session IDs are new on the share. The other sessions swap the leading 9
                // for 8, 7, 6 and 5.
                var sid = "9" + DateTime.Now.Ticks.ToString().Substring(8);
                WriteReplay(Path.Combine(share, "replay_" + sid + ".smkrz"), "2024/05/06", "10:30", "Ana Ruiz", "Cityland", "RIGID_TRUCK");
                File.WriteAllText(Path.Combine(share, "telemetry_" + sid + ".smkt"), "Timestamp;Speed;Replay");
                WriteReplay(Path.Combine(share, "replay_8" + sid.Substring(1) + ".smkrz"), "2024/05/07", "11:00", "Luis Paz", "Testland", "SNOWPLOW");
                // This file is named as a replay but isn't one, so the index leaves it out.
                File.WriteAllText(Path.Combine(share, "replay_7" + sid.Substring(1) + ".smkrz"), "x");
                UnityHost.DataPath = data;
                Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
                var lastDownload = RemoteFileConstants.COPY_PATH + "replay_6" + sid.Substring(1) + ".smkrz";
                // This stands for a download from the last session, which the service's start must
                // delete.
                File.WriteAllText(lastDownload, "last session");

                using (var program = new RunningProgram(true, data))
                {
                    Assert.False(File.Exists(lastDownload));
                    // The lines are sorted before comparing, so the assert doesn't depend on the
                    // index's line order.
                    Assert.Equal(new[] { "8" + sid.Substring(1) + ";2024/05/07;11:00;Luis Paz;Testland;SNOWPLOW", sid + ";2024/05/06;10:30;Ana Ruiz;Cityland;RIGID_TRUCK" },
                        File.ReadAllLines(Path.Combine(share, "Info.txt")).OrderBy(l => l));

                    var files = program.Resolve<IRemoteFileService>();
                    var sessions = files.GetAllRemoteReplays(RemoteFileConstants.LOCAL_DIRECTORY);
                    Assert.Equal(new[] { "Ana Ruiz", "Luis Paz" }, sessions.Select(session => session.StudentName).OrderBy(n => n));
                    var paths = files.DownloadRemoteReplay(RemoteFileConstants.LOCAL_DIRECTORY, sid);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(share, "replay_" + sid + ".smkrz")), File.ReadAllBytes(paths.ReplayPath));
                    Assert.Equal("Timestamp;Speed;Replay", File.ReadAllText(paths.TelemetryPath));
                    // This is a session the share lacks, so both paths come back null.
                    var none = files.DownloadRemoteReplay(RemoteFileConstants.LOCAL_DIRECTORY, "5" + sid.Substring(1));
                    Assert.Equal((null, null), (none.ReplayPath, none.TelemetryPath));
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(previousFolder);
                Environment.SetEnvironmentVariable("Temp", previousTemp);
            }
        }

        // A replay as the recorder leaves it (.smkrz, LZMA): its version, then the session's header.
        private static void WriteReplay(string path, string date, string hour, string student, string scenery, string vehicle)
        {
            var plain = Path.Combine(Directory.CreateTempSubdirectory().FullName, "replay.smkr");
            using (var writer = new BinaryWriter(File.Create(plain)))
            {
                writer.Write(0);
                writer.Write(-3);
                foreach (var field in new[] { date, hour, student, scenery, vehicle })
                {
                    // BinaryWriter writes each string in UTF-8 with its length in front.
                    writer.Write(field);
                }
            }
            Assert.Equal(1, lzma.LzmaUtilEncode(plain, path));
        }

        // What the devices got from the last program, which left as the next one started, is forgotten.
        private static void ForgetTheDevicesCommands()
        {
            BabelDevice.Sent.Clear();
            // The values are cleared too, since the telemetry test reads the board's values.
            BabelDevice.Values.Clear();
            Platform3DOFDevice.Sent.Clear();
        }
    }
}
