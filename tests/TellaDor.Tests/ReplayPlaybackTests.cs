using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // Replays of what ReplayTests' replay of the truck's position leaves out: a machine's animated parts, its lights and
    // the weather; the traffic lights. Each free practice is recorded, its replay file opened or selected from the menu,
    // and the replay seeks and plays.
    public class ReplayPlaybackTests
    {
        // Behind the checks: the dumper raises its dump body and switches its headlights on during a free practice, and the
        // instructor makes it snow; RecordService writes the recorders of the dump body, of the lights and of the scene's
        // services (the environment) each physics step into Temp/replay_<SessionID>.smkr and compresses it to .smkrz at
        // the end, each replacing a stale file of the same session; ReplayFileManager opens it, reads the dumper's header
        // and exercise, and deletes its opened copy on close; the replay spawns a copy of the dump body with the dumper's
        // player (the table's player for the dumper's recorder), a copy of the lights hung from the copy of the dumper's
        // model and the services' copy; at each seek they put the body, the lights and the weather as the free practice
        // had them; the replay plays from its first playable index, pauses and plays to the end, telling its listeners.
        // The instructor also switches the fog on: the replay's environment has it from its moment on, not before.
        [Fact]
        public void BehindTheChecksADumpersBodyIsRecordedOpenedAndReplayed()
        {
            // The caller's Temp is kept so that the finally block can put it back; otherwise later
            // tests in this process would decompress into this test's folder.
            var previousTemp = Environment.GetEnvironmentVariable("Temp");
            var temp = Directory.CreateTempSubdirectory().FullName;
            // ReplayFileManager decompresses into the folder of the environment variable Temp (set on Windows).
            Environment.SetEnvironmentVariable("Temp", temp);
            using (var program = new RunningProgram(true))
            {
                try
                {
                    var context = program.Resolve<IContextService>();
                    var fsm = program.ProductFsm;
                    program.LogIn();

                    // A replay of this session left by an earlier run: both files are replaced.
                    var file = Path.GetFullPath("Temp/replay_" + context.GetVariableValue<string>("SessionID") + ".smkrz");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    // Both extensions are written so that the check after the exercise ends shows
                    // the stale .smkr was replaced and then removed, not just left there.
                    File.WriteAllText(file, "stale replay");
                    File.WriteAllText(Path.ChangeExtension(file, "smkr"), "stale replay");

                    // The free practice: the dump body stays down, is raised in half a second and stays up.
                    program.StartFreePractice(("VEHICLE_TYPE", Machinery.Dumper));
                    var user = program.Scene.Resolve<IVehicleService>().MainVehicle;
                    var vehicle = user.Dynamics;
                    var joint = vehicle.VehicleBase.GetComponent<DumperControl>().dumpBodyJoint;
                    var body = Object.FindObjectOfType<DumperDescriptor>();
                    // The engine is marked as working before the dump input is pushed. The input
                    // is then held until after the exercise ends, so the last recorded frames
                    // still show the body raised.
                    vehicle.VehicleBase.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    Device.SetAxis(RewiredActions.Machinery_Dump, 1f);
                    // These 150 frames give the replay a stretch of lowered body before the raise;
                    // seeking to 0.1 later depends on landing inside it.
                    UnityHost.Run(150);
                    // The axis rotation and the second piston's position together form the pose
                    // that `at` compares.
                    var lowered = (body.dumpAxis.rotation, body.telescopicCylinder.pistons[1].t.position);
                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                    // There are eleven steps of 4°, from 0 to 40, with three frames each: 33
                    // frames of raising.
                    for (var angle = 0; angle <= 40; angle += 4)
                    {
                        joint.localRotation = Quaternion.Euler(-angle, 0f, 0f);
                        UnityHost.Run(3);
                    }
                    Device.Press(RewiredActions.Environment_SetWeatherSnow);
                    Device.Press(RewiredActions.Environment_Fog);
                    var environment = program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig;
                    Assert.Equal(EnvironmentParams.TWeather.SNOW, environment.CurrentWeather);
                    var fog = EnviroSkyMgr.instance.Weather.currentActiveWeatherPreset.fogDensity;
                    Assert.True(fog > SceneEnvironment.SkyFogDensity);
                    UnityHost.Run(240);
                    var raised = (body.dumpAxis.rotation, body.telescopicCylinder.pistons[1].t.position);
                    // The dump axis's forward turns by the joint's 40°, compared to two decimal
                    // places.
                    Assert.Equal(40f, Vector3.Angle(lowered.Item1 * Vector3.forward, raised.Item1 * Vector3.forward), 2);
                    var headlight = user.Model3D.GetComponentInChildren<VehicleLightsDescriptor>().BeamLights[0];
                    Assert.True(headlight.enabled);
                    // The exercise ends while the inputs are still held. Releasing them first
                    // would record a final stretch with the lights off.
                    program.EndExercise();
                    Device.SetAxis(RewiredActions.Machinery_Dump, 0f);
                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, false);
                    Assert.False(File.Exists(Path.ChangeExtension(file, "smkr")));

                    // Opening the file: the header and the exercise of the dumper's practice.
                    var replays = program.Resolve<ReplayFileManager>();
                    // This reads only the header and closes the file again. The next checks show
                    // nothing stays open and no copy is left in Temp.
                    Assert.True(replays.ReadTopFileInformationAndClose(file, out var top));
                    Assert.Equal(ReplayVersion.v0, top.version);
                    Assert.Equal((Machinery.Dumper, "Testland"), (top.header.Vehicle, top.header.Scenery));
                    Assert.Equal(Machinery.Dumper, top.exercise.ExerciseParams["VEHICLE_TYPE"]);
                    Assert.False(replays.IsOpen);
                    Assert.Empty(Directory.GetFiles(temp));

                    // The replay: its copy of the dump body (the dumper itself is not built in a replay).
                    context.SetVariableValue("ReplayFilePath", file);
                    fsm.SendEvent("SelectReplay");
                    // The SimulationFSM object must be checked for first; `&&` stops before
                    // SimulationFsm is read while the scene is still loading.
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Replay", 600));
                    var replay = program.Scene.Resolve<ISceneReplayService>();
                    // The environment is resolved again from the replay scene; the config read
                    // during the free practice is not the one the replay drives.
                    environment = program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig;
                    // Single() fails if more than one dumper exists, which checks that only the
                    // replay's copy is built.
                    var copy = Object.FindObjectsOfType<DumperDescriptor>().Single();
                    var lights = Object.FindObjectsOfType<ReplayUserVehicleLightsPlayer>().Single().GetComponent<VehicleLightsDescriptor>();
                    Assert.Same(replay.GraphicVehicles.Single().transform, lights.transform.parent);
                    var heard = new List<string>();
                    replay.OnReplayPlay += () => heard.Add("play");
                    replay.OnReplayPause += () => heard.Add("pause");
                    // The dump axis's forward must match within 0.1° and the piston within 1 mm.
                    Func<(Quaternion, Vector3), bool> at = pose => Vector3.Angle(pose.Item1 * Vector3.forward, copy.dumpAxis.forward) < 0.1f
                        && Vector3.Distance(pose.Item2, copy.telescopicCylinder.pistons[1].t.position) < 0.001f;

                    // Seeks (the replay HUD's slider): near the end, then near the start.
                    replay.GoToIndex(0.95f);
                    Assert.True(at(raised));
                    Assert.True(lights.BeamLights[0].enabled);
                    Assert.Equal(EnvironmentParams.TWeather.SNOW, environment.CurrentWeather);
                    // The fog density must match to six decimal places.
                    Assert.Equal(fog, EnviroSkyMgr.instance.Weather.currentActiveWeatherPreset.fogDensity, 6);
                    replay.GoToIndex(0.1f);
                    Assert.True(at(lowered));
                    Assert.False(lights.BeamLights[0].enabled);
                    Assert.Equal(EnvironmentParams.TWeather.SUNNY, environment.CurrentWeather);
                    Assert.False(program.Scene.Resolve<IEnvironmentService>().IsLowVisibility());

                    // Play from the start (the first frames are skipped: index 10 at least), pause, play on to the end.
                    replay.StartReplay(0f);
                    // Even from 0 the replay starts at index 10, not at 0.
                    Assert.Equal(10, replay.CurrentReplayIndex);
                    UnityHost.Run(30);
                    replay.PauseReplay();
                    var paused = replay.CurrentReplayIndex;
                    // After 30 frames of play, the index is past 10; for example, 40 is still
                    // before the raise at 150.
                    Assert.True(paused > 10);
                    UnityHost.Run(30);
                    // While paused, running more frames must not move the index.
                    Assert.Equal(paused, replay.CurrentReplayIndex);
                    Assert.True(at(lowered));
                    // Playback resumes at the paused index given as a fraction; for example, 40 of
                    // 425 gives about 0.094.
                    replay.StartReplay((float)paused / replay.LastReplayIndex);
                    Assert.True(UnityHost.RunUntil(() => !replay.IsPlaying, 1200));
                    Assert.True(at(raised));
                    Assert.True(lights.BeamLights[0].enabled);
                    // Reaching the end raises a second pause, not a separate event.
                    Assert.Equal(new[] { "play", "pause", "play", "pause" }, heard);

                    program.SimulationFsm.SendEvent("EndExercise");
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 1200));
                    // Ending the replay closes the file and deletes its decompressed copy from
                    // Temp.
                    Assert.False(replays.IsOpen);
                    Assert.Empty(Directory.GetFiles(temp));
                }
                finally
                {
                    // Temp is restored before the using block disposes the program.
                    Environment.SetEnvironmentVariable("Temp", previousTemp);
                }
            }
        }

        // Behind the checks, in Cityland: the truck, respawned 50 m before the traffic light, waits while the light cycles;
        // the services recorder's traffic lights stream keeps its colours, and the replay shows at each seek the colour of
        // that moment (its player sets only the lights within 100 m of the replay's vehicle).
        [Fact]
        public void BehindTheChecksTheTrafficLightsColoursAreReplayed()
        {
            ReplayFamilyTests.InTemp(() =>
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartFreePractice(("SCENARIO", ExerciseChecks.Cityland));
                    // The instructor respawns the truck at Cityland's second spawn point, 50 m before the light.
                    Device.Press(RewiredActions.Debug_SpawnStudentOn1);
                    var light = GameObject.Find("TrafficLight").GetComponent<LogicTrafficLight>();
                    var record = program.Scene.Resolve<IRecordService>();
                    // The map is keyed by record index, and the last colour seen for an index
                    // wins.
                    var seen = new Dictionary<int, TSTrafficLight.LightType>();
                    Assert.True(UnityHost.RunUntil(() =>
                    {
                        seen[record.CurrentIndex] = light.LightOn();
                        // The loop needs more than 500 distinct indexes within 600 frames.
                        return seen.Count > 500;
                    }, 600));

                    var replay = ReplayFamilyTests.Replay(program);
                    // The light is looked up again because the replay scene has its own instance.
                    light = GameObject.Find("TrafficLight").GetComponent<LogicTrafficLight>();
                    // A moment 20 indexes into each colour that still shows it; each seek is made twice, the first one
                    // putting the replay's truck near the light.
                    var moments = seen.Keys.Where(i => seen.ContainsKey(i - 1) && seen[i - 1] != seen[i] && seen.ContainsKey(i + 20) && seen[i + 20] == seen[i])
                        .Select(i => i + 20).ToList();
                    // All three colours must appear among the moments.
                    Assert.Equal(3, moments.Select(i => seen[i]).Distinct().Count());
                    foreach (var moment in moments)
                    {
                        // Adding 0.5 puts the fraction in the middle of the index. For example,
                        // moment 120 of 600 gives 0.20083, which lands on 120 whether the replay
                        // rounds or truncates.
                        replay.GoToIndex((moment + 0.5f) / replay.LastReplayIndex);
                        replay.GoToIndex((moment + 0.5f) / replay.LastReplayIndex);
                        Assert.Equal(seen[moment], light.LightOn());
                    }
                    ReplayFamilyTests.EndReplay(program);
                }
            });
        }
    }
}
