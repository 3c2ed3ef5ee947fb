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
        public void Dispose()
        {
            InputDevice.Reset();
        }

        // The windows list what the scene holds when reloaded: the cameras (the driver's environment cameras among
        // them), two LOD groups made here (applied together from the multiple-LOD window, which does not open while
        // no LOD group is listed), the lights (all disabled from the window); a camera unfolded is disabled from its
        // toggle; a window closes to its header. The input window loads nothing (no Play) before a record exists,
        // records F12 pressed and Q held (not the shift key, which it does not map), writes and loads the record and
        // replays it: the replayed F12 takes the FPS window's second snapshot.
        [Fact]
        public void TheWindowsListTheSceneAndReplayTheRecordedKeystrokes()
        {
            const string record = "InputRecord.pdir";
            File.Delete(record);
            using (var program = new RunningProgram(true, setUp: () => Object.Instantiate(Resources.Load<GameObject>(PerceptionCullingTools.PerformanceDebuggerPrefab))))
            {
                program.StartFreePractice();
                Click(("Apply to Multiple >>", "LODGroup"), ("Load Record", "Input"));
                Assert.Empty(GUIDevice.Texts("Multiple LOD "));
                Assert.DoesNotContain("Play", GUIDevice.Texts("Input"));

                foreach (var name in new[] { "TreeLOD1", "TreeLOD2" })
                {
                    new GameObject(name).AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[0]), new LOD(0.1f, new Renderer[0]) });
                }
                Click(("Reload Cameras", "Cameras"), ("Reload Lights", "Lights"), ("Print Lights", "Lights"), ("Reload LodGroups", "LODGroup"));
                Click(("Apply to Multiple >>", "LODGroup"));
                Click(("Apply", "Multiple LOD "), ("▶", "Cameras"), ("Disable All Lights", "Lights"));
                Click(("Enabled", "Cameras"));
                var cameras = GUIDevice.Texts("Cameras");
                Assert.Equal(2, cameras.Count(t => t == "LogicCamera_MAIN.EnvironmentCamera(Clone)"));
                Assert.Contains("GlobalCameraService(Clone).HUDCamera_0", cameras);
                Assert.False(GameObject.Find("HUDCamera_0").GetComponent<Camera>().enabled);
                Assert.Equal(new[] { "TreeLOD1", "TreeLOD2" }, GUIDevice.Texts("LODGroup").Where(t => t.StartsWith("TreeLOD")).OrderBy(t => t));
                Assert.Contains("Setted To: 2", GUIDevice.Texts("Multiple LOD "));
                var lights = GUIDevice.Texts("Lights");
                Assert.Contains("Current Enabled Lights: 0", lights);
                Assert.Contains("BrakeLight", lights);
                Assert.True(Object.FindObjectsOfType<Light>().Length > 2);
                Assert.All(Object.FindObjectsOfType<Light>(), l => Assert.False(l.enabled));
                Click(("▼", "Lights"));
                Assert.Equal(new[] { "▶", "⦿" }, GUIDevice.Texts("Lights"));

                Click(("Start Recording", "Input"));
                Keys(5, KeyCode.F12, KeyCode.LeftShift);
                UnityHost.Run(30);
                Keys(40, KeyCode.Q);
                Click(("Stop Recording", "Input"));
                Assert.True(File.Exists(record));
                Click(("Load Record", "Input"));
                var timeline = GUIDevice.Texts("Input").Where(t => t.Contains(": ")).ToList();
                Assert.Equal(new[] { "F12 Press", "VK_Q Down", "VK_Q Up" }, timeline.Select(t => t.Substring(t.IndexOf(' ') + 1)));
                Click(("Play", "Input"));
                Click(("Do loops", "Input"));
                Assert.True(UnityHost.RunUntil(() => GUIDevice.Texts("Input").Contains("Play"), 200));
                program.EndExercise();
                Object.Destroy(Object.FindObjectOfType<FENVENIA.PerformanceDebugger.PerformanceDebuggerManager>().gameObject);
                UnityHost.Run(1);
            }
            Assert.Equal(3, File.ReadAllLines("Temp/FpsMemory/FpsSnapshotLog.csv").Length);
        }

        // Clicks the buttons (text, window) in the next GUI pass and runs the frame after it.
        private static void Click(params (string text, string window)[] buttons)
        {
            foreach (var (text, window) in buttons)
            {
                GUIDevice.Click(text, window);
            }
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
            UnityHost.Run(1);
        }
    }
}
