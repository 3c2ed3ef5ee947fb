using System;
using System.IO;
using System.Linq;
using TellaDor.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The performance debugger's windows in a free practice of the product ST, with the debugger put in the running
    // program as the host's --performance-debugger does. The developer's clicks and keys go through the GUI and
    // keyboard of the engine stand-in.
    public class PerformanceDebuggerTests : IDisposable
    {
        /// <summary>
        /// Clears the keys and the display count that these tests set.
        /// </summary>
        public void Dispose()
        {
            InputDevice.Reset();
        }

        // The debugger joins the exercise as a developer adds it (the host's --performance-debugger). The windows list
        // what the scene holds when reloaded: the cameras (the driver's environment cameras among them), two LOD groups
        // made here (applied together from the multiple-LOD window, which does not open while no LOD group is listed),
        // the lights (all disabled from the window); a camera unfolded is disabled from its toggle; a camera's and a
        // light's layers; the other windows act on the scene's services; a window closes to its header. The input
        // window loads nothing (no Play) before a record exists, records F12 pressed and Q held (not the shift key,
        // which it does not map), writes and loads the record and replays it: the replayed F12 takes the FPS window's
        // second snapshot. The FPS window's logs carry the frame rate and the memory in use.
        [Fact]
        public void TheWindowsListTheSceneAndReplayTheRecordedKeystrokes()
        {
            const string record = "InputRecord.pdir";
            // The record and the log folder are removed first. Before any record exists, the input
            // window must show no Play, and the log line counts must come from this run only.
            File.Delete(record);
            if (Directory.Exists("Temp/FpsMemory"))
            {
                Directory.Delete("Temp/FpsMemory", true);
            }
            // Set in setUp, before the program starts, as the host option would be.
            using (var program = new RunningProgram(true, setUp: () => PerceptionCullingTools.PerformanceDebugger = true))
            {
                program.StartFreePractice();
                // These clicks come before any LOD group exists, so the multiple-LOD window must
                // stay closed.
                Click(("Apply to Multiple >>", "LODGroup"), ("Load Record", "Input"));
                Assert.Empty(GUIDevice.Texts("Multiple LOD "));
                Assert.DoesNotContain("Play", GUIDevice.Texts("Input"));

                foreach (var name in new[] { "TreeLOD1", "TreeLOD2" })
                {
                    // Each group gets two LODs with no renderers.
                    new GameObject(name).AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[0]), new LOD(0.1f, new Renderer[0]) });
                }
                // The windows list only what they find at reload, so this comes after the LOD
                // groups are made.
                Click(("Reload Cameras", "Cameras"), ("Reload Lights", "Lights"), ("Print Lights", "Lights"), ("Reload LodGroups", "LODGroup"));
                Click(("Apply to Multiple >>", "LODGroup"));
                Click(("Apply", "Multiple LOD "), ("▶", "Cameras"), ("Disable All Lights", "Lights"));
                // Clicked after the cameras are unfolded. It is HUDCamera_0 that is disabled, as
                // checked below.
                Click(("Enabled", "Cameras"));
                var cameras = GUIDevice.Texts("Cameras");
                // Each environment camera carries the same name, so two entries with that text are
                // expected.
                Assert.Equal(2, cameras.Count(t => t == "LogicCamera_MAIN.EnvironmentCamera(Clone)"));
                Assert.Contains("GlobalCameraService(Clone).HUDCamera_0", cameras);
                Assert.False(GameObject.Find("HUDCamera_0").GetComponent<Camera>().enabled);
                Assert.Equal(new[] { "TreeLOD1", "TreeLOD2" }, GUIDevice.Texts("LODGroup").Where(t => t.StartsWith("TreeLOD")).OrderBy(t => t));
                Assert.Contains("Setted To: 2", GUIDevice.Texts("Multiple LOD "));
                var lights = GUIDevice.Texts("Lights");
                Assert.Contains("Current Enabled Lights: 0", lights);
                Assert.Contains("BrakeLight", lights);
                // More than two lights guarantees the next check covers more than an empty or
                // minimal set.
                Assert.True(Object.FindObjectsOfType<Light>().Length > 2);
                Assert.All(Object.FindObjectsOfType<Light>(), l => Assert.False(l.enabled));

                // A camera's and a light's layers: a click on a layer switches it off.
                var light = Object.FindObjectsOfType<Light>().First();
                Click(("Layers >>", "Cameras"), ("Layers >>", "Lights"));
                Click(("▶", "Layers HUDCamera_0"), ("▶", "Layers " + light.name));
                Click(("Default", "Layers HUDCamera_0"), ("Default", "Layers " + light.name));
                // Bit 0 of a culling mask is the Default layer.
                Assert.Equal((0, 0), (GameObject.Find("HUDCamera_0").GetComponent<Camera>().cullingMask & 1, light.cullingMask & 1));

                // The other windows, on the scene's services: the culling's distances (the cameras' restarted), the
                // environment (nothing changes Enviro's weather, so it shows no fog), the frame rate service (switched
                // off and on again: switched off, it restarts its mirrors' coroutines each frame, which throws once the
                // exercise has ended), the shader variables, the hierarchy, the loaded bundles, the locutions, the
                // materials, the memory and the post-processing.
                Click(("Disable FrameRateService", "FrameRate"));
                // The frame rate service is enabled again in the next pass. This is so the
                // exercise does not end while it is off.
                Click(("Restart Distances", "Culling"), ("Enable FrameRateService", "FrameRate"), ("WarmUp", "GlobalShaderVariables"), ("Build Hierachy!", "Hierachy"),
                    ("Refresh", "LoadedBundle"), ("Play Locution", "Locution"), ("Apply To Trees", "Materials"), ("GC.Collect", "Memory"), ("Change PostProcessing", "PostProcessV2"));
                // The entry after the "VeryFar" label is its distance.
                Assert.Equal("800", GUIDevice.Texts("Culling").SkipWhile(t => t != "VeryFar").ElementAt(1));
                Assert.Equal(new[] { "▼", "⦿" }, GUIDevice.Texts("Environment"));
                Assert.Contains("HighFrameRate", GUIDevice.Texts("FrameRate"));
                Assert.Contains("WarmUp", GUIDevice.Texts("GlobalShaderVariables"));
                Assert.Contains("F9-F10-F11: WipersSpeed", GUIDevice.Texts("Help"));
                Assert.Contains("EnviroSkyMgr", GUIDevice.Texts("Hierachy"));
                Assert.Contains("Testland", GUIDevice.Texts("LoadedBundle"));
                Assert.Contains("Play Locution", GUIDevice.Texts("Locution"));
                Assert.Contains("Apply To Trees", GUIDevice.Texts("Materials"));
                Assert.Contains(GUIDevice.Texts("Memory"), t => t.StartsWith("Total Allocated Memory: "));
                Assert.Contains("Bloom", GUIDevice.Texts("PostProcessV2"));

                Click(("▼", "Lights"));
                // Only the header's two controls remain once the window is closed.
                Assert.Equal(new[] { "▶", "⦿" }, GUIDevice.Texts("Lights"));

                Click(("Start Recording", "Input"));
                // F12 and shift are held for 5 frames. Only F12 is recorded, as a single press.
                Keys(5, KeyCode.F12, KeyCode.LeftShift);
                UnityHost.Run(30);
                // Q is held for 40 frames, so it is recorded as a separate down and up.
                Keys(40, KeyCode.Q);
                Click(("Stop Recording", "Input"));
                Assert.True(File.Exists(record));
                Click(("Load Record", "Input"));
                var timeline = GUIDevice.Texts("Input").Where(t => t.Contains(": ")).ToList();
                // Entries read as "time: event". The text after the first space drops the time.
                Assert.Equal(new[] { "F12 Press", "VK_Q Down", "VK_Q Up" }, timeline.Select(t => t.Substring(t.IndexOf(' ') + 1)));
                Click(("Play", "Input"));
                Click(("Do loops", "Input"));
                // Waits up to 200 frames for Play to show again.
                Assert.True(UnityHost.RunUntil(() => GUIDevice.Texts("Input").Contains("Play"), 200));
                Object.Destroy(Object.FindObjectOfType<FENVENIA.PerformanceDebugger.PerformanceDebuggerManager>().gameObject);
                UnityHost.Run(1);
                program.EndExercise();
            }
            // The recorded F12 and the replayed one each take a snapshot.
            Assert.Equal(3, File.ReadAllLines("Temp/FpsMemory/FpsSnapshotLog.csv").Length);
            // The logs (in their folder, made when missing) carry the frame rate of the player loop (60 frames a
            // second) and the memory in use.
            var fpsLog = File.ReadAllLines("Temp/FpsMemory/FpsLog.csv");
            Assert.Equal(("Current;Average;", "60;60;"), (fpsLog.First(), fpsLog.Last()));
            var memory = File.ReadAllLines("Temp/FpsMemory/MemoryLog.csv").Last().Split(';').Take(2).Select(long.Parse).ToArray();
            // The first figure, memory in use, must be positive and no larger than the second.
            Assert.InRange(memory[0], 1, memory[1]);
        }

        // The AGX dynamics window, on the forklift simulator (LOGSIM): the Debug_ShowDynamicsInfo action shows it with
        // the forklift's power train figures, and its button gives the first brake the maximum torque.
        [Fact]
        public void TheAgxWindowShowsTheForkliftsDynamics()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(LogSim.Product), () => PerceptionCullingTools.PerformanceDebugger = true))
            {
                program.StartFreePractice();
                EnvironmentTests.Press(RewiredActions.Debug_ShowDynamicsInfo);
                Assert.Contains(GUIDevice.Texts("AGX Debug Window"), t => t.StartsWith("Max Vehicle Speed "));
                Click(("Set Max Brake Torque", "AGX Debug Window"));
                // 15000 is the torque the button gives the first brake.
                Assert.Equal(15000, Object.FindObjectOfType<VehicleDynamics.AGX.BrakeSystemAGX>().brakesList[0].MaxBrakeTorqueConfig);
            }
        }

        // Clicks the buttons (text, window) in the next GUI pass and runs the frame after it.
        private static void Click(params (string text, string window)[] buttons)
        {
            foreach (var (text, window) in buttons)
            {
                GUIDevice.Click(text, window);
            }
            // Two frames: the GUI pass that takes the clicks and the frame after it.
            UnityHost.Run(2);
        }

        // Holds the keys for that many frames.
        private static void Keys(int frames, params KeyCode[] keys)
        {
            foreach (var key in keys)
            {
                InputDevice.SetKey(key, true);
            }
            UnityHost.Run(frames);
            foreach (var key in keys)
            {
                InputDevice.SetKey(key, false);
            }
            // One more frame, so the release is read.
            UnityHost.Run(1);
        }
    }
}
