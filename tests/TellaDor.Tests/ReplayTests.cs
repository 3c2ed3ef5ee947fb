using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TellaDor.Tests
{
    public class ReplayTests
    {
        // Behind the checks: a free practice in simulation mode is recorded by RecordService when it ends; a replay
        // that is gone or broken gets the error popup and the menu back; the replay list's entry puts the file (and its
        // telemetry's) in the context and selects it: the simulation scene loads in Replay mode, the replay list's
        // services are initialized in order, the replay plays the recorded frames (and telemetry) to their end, then
        // the replay ends and finalizes and the FSM is back in the menu in Simulation mode.
        [Fact]
        public void BehindTheChecksAFreePracticeIsRecordedThenReplayedAndTheMenuIsBackInSimulationMode()
        {
            // The caller's Temp is kept so that the finally block can restore it for later tests.
            var previousTemp = Environment.GetEnvironmentVariable("Temp");
            // ReplayFileManager decompresses into the folder of the environment variable Temp (set on Windows).
            var temp = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("Temp", temp);
            using (var program = new RunningProgram(true))
            {
                try
                {
                    var fsm = program.ProductFsm;
                    var context = program.Resolve<IContextService>();
                    var modes = program.Resolve<ISimulatorModes>();

                    // The free practice, recorded, with its telemetry (72 km/h on the truck's bus from the second second).
                    program.StartFreePractice();
                    // 60 frames run at rest, so the speed starts partway into the recording.
                    UnityHost.Run(60);
                    ((VehicleDynamics.MotorVehicle)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics).VehicleBase.data
                        .Set(VehiclePhysics.Channel.Vehicle, VehiclePhysics.VehicleData.Speed, 20000);
                    UnityHost.Run(120);
                    program.EndExercise();
                    // RecordService names both files by the session, under the working folder's
                    // Temp.
                    var replayFile = Path.GetFullPath("Temp/replay_" + context.GetVariableValue<string>("SessionID") + ".smkrz");
                    var telemetryFile = Path.GetFullPath("Temp/telemetry_" + context.GetVariableValue<string>("SessionID") + ".smkt");
                    Assert.True(File.Exists(replayFile));

                    // The replay list's entry of a file that is gone, of one that is not compressed, and of a compressed
                    // file that is not a replay: each shows the error popup of the replay's exercise plugin, whose
                    // accept brings the menu back in Simulation mode; no copy is left in Temp.
                    var folder = Directory.CreateTempSubdirectory().FullName;
                    var corrupt = Path.Combine(folder, "replay_2.smkrz");
                    File.WriteAllText(corrupt, "not a replay");
                    var text = Path.Combine(folder, "replay_3.txt");
                    File.WriteAllText(text, "a text, not a replay");
                    // The encoder returns 1 on success; its output is a valid compressed file that
                    // is not a replay.
                    Assert.Equal(1, lzma.LzmaUtilEncode(text, Path.ChangeExtension(text, "smkrz")));
                    // A missing file gives code [43.5]; a broken or non-replay file gives [43.6].
                    foreach (var (file, code) in new[] { (Path.Combine(folder, "replay_4.smkrz"), "[43.5]"), (corrupt, "[43.6]"), (Path.ChangeExtension(text, "smkrz"), "[43.6]") })
                    {
                        context.SetVariableValue("ReplayFilePath", file);
                        fsm.SendEvent("SelectReplay");
                        Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 600));
                        // The error popup's data lives in the FSM variable gLoginError.
                        Assert.Contains(code, ((PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value).message);
                        SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                        Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 600));
                        Assert.Equal(Mode.Simulation, modes.Mode);
                    }
                    Assert.Empty(Directory.GetFiles(temp));
                    // This marks the log so that later checks see only the lines from the replay's
                    // loading onward.
                    var recorded = program.Log.Count;

                    // The replay list's entry: the files in the context, then the replay selected.
                    context.SetVariableValue("ReplayFilePath", replayFile);
                    context.SetVariableValue("TelemetryFilePath", telemetryFile);
                    fsm.SendEvent("SelectReplay");
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null
                        && GameObject.Find("SimulationFSM").GetComponent<PlayMakerFSM>().ActiveStateName == "Replay", 600));
                    Assert.Equal(Mode.Replay, modes.Mode);

                    var log = program.Log.Skip(recorded).ToList();
                    var list = ServicesInitializationList.ReplaySceneInitializationOrder;
                    var initialized = log
                        .Select(l => Regex.Match(l, @"^ServicesLoaderPlugin Initializing service \[.*\] \((\d+)/(\d+)\)$"))
                        .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();
                    Assert.Equal(Enumerable.Range(1, list.Count), initialized);
                    Assert.Equal(list.Count, log.Count(l => Regex.IsMatch(l, @"^ServicesLoaderPlugin Service \[.*\] ready$")));

                    // The replay plays (what the replay HUD's play button does): its frames advance to the last recorded
                    // one, and the recorded truck (its copy, moved away here) is put back where the free practice had it.
                    var replay = program.Scene.Resolve<ISceneReplayService>();
                    var truck = replay.GraphicVehicles.Single().transform;
                    // The recording has 180 frames, 120 of them after the speed was set.
                    Assert.True(replay.LastReplayIndex >= 120);
                    // The truck is moved to the origin so that its final position shows the replay
                    // put it back.
                    truck.position = Vector3.zero;
                    replay.StartReplay(0f);
                    var indexes = new System.Collections.Generic.List<int>();
                    Assert.True(UnityHost.RunUntil(() =>
                    {
                        indexes.Add(replay.CurrentReplayIndex);
                        return !replay.IsPlaying;
                    }, 600));
                    // Playback must show at least 100 distinct indexes, and the next check
                    // requires them never to go backward.
                    Assert.True(indexes.Distinct().Count() >= 100);
                    Assert.Equal(indexes.OrderBy(i => i), indexes);
                    Assert.True(replay.CurrentReplayIndex >= replay.LastReplayIndex);
                    Assert.Equal(new Vector3(120f, 2f, -45f), truck.position);
                    // The replay's telemetry at its end: the speed that the free practice recorded.
                    Assert.Equal(72f, program.Scene.Resolve<ITelemetryService>().GetValue(TelemetryId.Velocity));

                    // The replay's exit: the end and the finalize of the replay scene, back to the menu in Simulation mode.
                    GameObject.Find("SimulationFSM").GetComponent<PlayMakerFSM>().SendEvent("EndExercise");
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 1200));
                    log = program.Log.Skip(recorded).ToList();
                    // The EndExercise event must be handled in the Replay state, not some other
                    // state.
                    Assert.Contains("PlayMakerFSM [SimulationFSM] SimulationFSM: event EndExercise in state Replay", log);
                    Assert.Contains("ReplayExerciseConfigurationPlugin Plugin disposed", log);
                    Assert.Contains(log, l => l.StartsWith("OrchestratorFromListDispose Scene Orchestrator"));
                    Assert.False(program.Resolve<TellaDor.Services.Replay.ReplayFileManager>().IsOpen);
                    Assert.Equal(Mode.Simulation, modes.Mode);
                    Assert.False(SceneManager.GetSceneByName("SimulationScene").isLoaded);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("Temp", previousTemp);
                }
            }
        }
    }
}
