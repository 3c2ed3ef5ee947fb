/*
 * Records frame-rate, memory and render readings from the AFPSCounter held by
 * PerformanceDebuggerManager into six CSV files under Temp/FpsMemory. DoStart opens the writers,
 * writes a header row to each and starts three coroutines that append a row to the continuous logs
 * every 0.1 seconds. The snapshot logs get a row only when Take Snapshot or F12 fires. DoEnd stops
 * the coroutines before closing the writers. The window also edits Time.fixedDeltaTime and
 * Application.targetFrameRate.
 */
using CodeStage.AdvancedFPSCounter;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class FPSWindow : BaseWindow {

        /// <summary>
        /// A relative path, resolved against the process working directory.
        /// </summary>
        private const string Folder = "Temp/FpsMemory";

        Vector2 windowSize = new Vector2(300, 250);
        AFPSCounter afps;

        StreamWriter fpsStream;
        StreamWriter fpsSnapStream;
        StreamWriter renderStream;
        StreamWriter renderSnapStream;
        StreamWriter memoryStream;
        StreamWriter memorySnapStream;

        int targetFPS = 24;

        /// <summary>
        /// Each row has the form "a;b;", for example "60;58.5;". RenderLine passes an empty second
        /// value, so its rows end in ";;".
        /// </summary>
        private string format = "{0};{1};";

        /// <summary>
        /// One instance shared by all three coroutines, so each of them waits 0.1 seconds between
        /// rows.
        /// </summary>
        WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        protected override Vector2 WindowSize() {
            return windowSize;
        }

        protected override void DoStart() {
            if (!Directory.Exists(Folder)) {
                Directory.CreateDirectory(Folder);
            }

            afps = FindObjectOfType<PerformanceDebuggerManager>().afps;

            // StreamWriter(path) creates the file or overwrites it, so each start replaces the
            // previous run's logs.
            fpsStream = new StreamWriter(Folder + "/FpsLog.csv");
            fpsSnapStream = new StreamWriter(Folder + "/FpsSnapshotLog.csv");
            memoryStream = new StreamWriter(Folder + "/MemoryLog.csv");
            memorySnapStream = new StreamWriter(Folder + "/MemorySnapshotLog.csv");
            renderStream = new StreamWriter(Folder + "/RenderLog.csv");
            renderSnapStream = new StreamWriter(Folder + "/RenderSnapshotLog.csv");

            WriteHeaders();

            StartCoroutine(Write(fpsStream, FpsLine));
            StartCoroutine(Write(memoryStream, MemoryLine));
            StartCoroutine(Write(renderStream, RenderLine));
        }

        protected override void DoEnd() {
            // Coroutines are stopped first so that none of them writes to a writer after it is
            // closed.
            StopAllCoroutines();
            fpsStream.Close();
            memoryStream.Close();
            renderStream.Close();

            fpsSnapStream.Close();
            memorySnapStream.Close();
            renderSnapStream.Close();
        }

        void WriteHeaders() {
            WriteLine(fpsStream, string.Format(format, "Current", "Average"));
            WriteLine(fpsSnapStream, string.Format(format, "Current", "Average"));

            WriteLine(memoryStream, string.Format(format, "Current", "Total"));
            WriteLine(memorySnapStream, string.Format(format, "Current", "Total"));

            WriteLine(renderStream, string.Format(format, "Last", ""));
            WriteLine(renderSnapStream, string.Format(format, "Last", ""));
        }

        /// <summary>
        /// Runs until stopped. The wait comes first, so the first data row lands 0.1 seconds after
        /// the header.
        /// </summary>
        IEnumerator Write(StreamWriter writer, Func<string> lineAction) {
            while (true) {
                yield return waitTime;
                WriteLine(writer, lineAction());
            }
        }

        void WriteLine(StreamWriter writer, string line) {
            writer.WriteLine(line);
        }

        protected override void PrintWindow() {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Recording...");
            
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fixed Time");
            // Applied on every draw straight from the text field. Text that doesn't parse keeps
            // the current step.
            Time.fixedDeltaTime = float.TryParse(GUILayout.TextField(Time.fixedDeltaTime.ToString()), out var fixedTime) ? fixedTime : Time.fixedDeltaTime;
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if(GUILayout.Button("Take Snapshot") ||  Input.GetKeyDown(KeyCode.F12)) {
                TakeSnapshot();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Held until Set Target FPS is pressed. It starts at 24.
            targetFPS = int.TryParse(GUILayout.TextField(targetFPS.ToString()), out var fps) ? fps : targetFPS;
            if (GUILayout.Button("Set Target FPS")) {
                Application.targetFrameRate = targetFPS;
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Writes one row per snapshot file using the same line builders as the continuous logs.
        /// </summary>
        void TakeSnapshot() {
            WriteLine(fpsSnapStream, FpsLine());
            WriteLine(memorySnapStream, MemoryLine());
            WriteLine(renderSnapStream, RenderLine());
        }

        string FpsLine() {
            // Reads the counter's most recently stored values, so the figures reflect its last
            // update rather than this exact moment.
            return string.Format(format, afps.fpsCounter.LastValue, afps.fpsCounter.LastAverageValue);
        }

        string MemoryLine() {
            return string.Format(format, afps.memoryCounter.LastAllocatedValue, afps.memoryCounter.LastTotalValue);
        }

        string RenderLine() {
            return string.Format(format, afps.fpsCounter.LastRenderValue, "");
        }
    }
}
