/*
 * Records presses of a fixed set of keys with timestamps, saves and loads the recording through
 * FileWriterUtils and FileReaderUtils, and replays it through InputSimulator, optionally in a
 * loop. Update advances the shared clock and polls keys while recording, but playback is stepped
 * from PrintWindow, so replay only progresses while the GUI keeps drawing. Recording, loading,
 * playback and the timeline view all share the record list, the clock and playIndex.
 * CreateDictionary must run, through DoStart, before recording or loading, because both look keys
 * up in its map.
 */
using System.Collections.Generic;
using System.Linq;
using FENVENIA.FileManager;
using WindowsInput;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public partial class InputWindow : BaseWindow
    {
        /// <summary>
        /// One timeline event: the key, the clock value in seconds when it happened, and whether it
        /// was a release, a key-down, or a short tap merged into Press.
        /// </summary>
        [System.Serializable]
        private struct KeyTime
        {
            public enum State { Up, Down, Press };
            public readonly VirtualKeyCode keyCode;
            public readonly float time;
            /// <summary>
            /// Not readonly, so the last entry's state can be rewritten from Down to Press.
            /// </summary>
            public State state;

            public KeyTime(VirtualKeyCode keyCode, float time, State state)
            {
                this.keyCode = keyCode;
                this.time = time;
                this.state = state;
            }

            public override string ToString()
            {
                return string.Format("{0:0.00}: {1} {2}", time, keyCode, state);
            }
        }

        private readonly Vector2 size = new Vector2(300, 450);

        private bool doLoops = true;
        private bool isRecording, isPlaying;
        private string fileName = "InputRecord";

        private int playIndex, nLoops;
        private float time;

        private List<KeyTime> record = new List<KeyTime>();
        private Vector2 scroll = Vector2.zero;

        /// <summary>
        /// Only keys in this map are recorded, and loaded events whose key is not among its values
        /// are dropped.
        /// </summary>
        private Dictionary<KeyCode, VirtualKeyCode> unityKeyToVirtualKey;

        /// <summary>
        /// Time in seconds within which a Down followed by the same key's Up is merged into a
        /// single Press.
        /// </summary>
        private const float thresholdHold = 0.5f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            CreateDictionary();
        }

        private void CreateDictionary()
        {
            unityKeyToVirtualKey = new Dictionary<KeyCode, VirtualKeyCode>
            {
                {KeyCode.Escape, VirtualKeyCode.ESCAPE},
                {KeyCode.UpArrow, VirtualKeyCode.UP},
                {KeyCode.DownArrow, VirtualKeyCode.DOWN},
                {KeyCode.LeftArrow, VirtualKeyCode.LEFT},
                {KeyCode.RightArrow, VirtualKeyCode.RIGHT},
                {KeyCode.Keypad5, VirtualKeyCode.NUMPAD5},
                {KeyCode.Return, VirtualKeyCode.RETURN},
                {KeyCode.N, VirtualKeyCode.VK_N},
                {KeyCode.Q, VirtualKeyCode.VK_Q},
                {KeyCode.W, VirtualKeyCode.VK_W},
                {KeyCode.F12, VirtualKeyCode.F12},
                {KeyCode.Alpha4, VirtualKeyCode.VK_4},
                {KeyCode.Period, VirtualKeyCode.OEM_PERIOD},
                {KeyCode.Comma, VirtualKeyCode.OEM_COMMA},
            };
        }

        private void StartRecording()
        {
            isRecording = true;
            // Playback is stopped before Clear because StopPlaying reads record at playIndex,
            // which would be out of range on an emptied list.
            if (isPlaying) StopPlaying();
            record.Clear();
            time = 0;
        }

        private void StopRecording()
        {
            isRecording = false;

            // Each event is written as three values in the order time, key name, state, and
            // LoadRecord reads them back in that same order.
            FileWriterUtils.CreateFile(fileName, "pdir");
            foreach (KeyTime keyTime in record)
            {
                FileWriterUtils.Write(keyTime.time);
                FileWriterUtils.Write(keyTime.keyCode.ToString());
                FileWriterUtils.Write(keyTime.state.ToString());
            }
            FileWriterUtils.CloseFile();
        }

        private void Update()
        {
            if (!isRecording && !isPlaying) return;

            if (isRecording)
                CheckInputToRecord();

            // The clock runs in seconds of scaled frame time and only while recording or playing,
            // counting up from the zero set by StartRecording or StartPlaying.
            time += Time.deltaTime;
        }

        private void CheckInputToRecord()
        {
            foreach (var map in unityKeyToVirtualKey)
            {
                if (Input.GetKeyDown(map.Key))
                {
                    AddToRecordKey(map.Value, time, KeyTime.State.Down);
                }
                else if (Input.GetKeyUp(map.Key))
                {
                    AddToRecordKeyOrChangeTheLast(map.Value, time, KeyTime.State.Up);
                }
                
            }
        }

        private void AddToRecordKey(VirtualKeyCode code, float t, KeyTime.State state)
        {
            record.Add(new KeyTime(code, t, state));
        }

        private void AddToRecordKeyOrChangeTheLast(VirtualKeyCode code, float t, KeyTime.State state)
        {
            KeyTime last = record.Last();
            float lastTime = last.time;

            // KeyTime is a struct, so last is a copy and must be stored back into the list.
            // Example: Down at 1.0 then Up at 1.3 gives 0.3 < 0.5, so the entry becomes Press at
            // 1.0 and no Up is added. An Up at 1.6, or one that comes after another key's event,
            // is appended instead.
            if (last.keyCode == code && last.state == KeyTime.State.Down && t - lastTime < thresholdHold)
            {
                last.state = KeyTime.State.Press;
                record[record.Count - 1] = last;
            }
            else
            {
                record.Add(new KeyTime(code, t, state));
            }
        }

        private void LoadRecord()
        {
            // Stopped before the list is cleared for the same reason as in StartRecording.
            if (isPlaying) StopPlaying();
            record.Clear();
            FileReaderUtils.OpenFile(fileName, "pdir");
            while (!FileReaderUtils.EndOfFile())
            {
                float time = FileReaderUtils.ReadFloat();
                VirtualKeyCode code = EnumUtils.ParseEnum<VirtualKeyCode>(FileReaderUtils.ReadString());
                KeyTime.State state = EnumUtils.ParseEnum<KeyTime.State>(FileReaderUtils.ReadString());
                foreach (VirtualKeyCode c in unityKeyToVirtualKey.Values)
                {
                    if (c != code) continue;
                    AddToRecordKey(code, time, state);
                    break;
                }
            }
            
            FileReaderUtils.CloseFile();
        }

        private void StartPlaying()
        {
            isPlaying = true;
            time = 0;
            playIndex = 0;
        }

        private void StopPlaying()
        {
            // If the next pending event is a release, the key is released now so it is not left
            // held down by the simulator.
            if (record[playIndex].state == KeyTime.State.Up)
            {
                InputSimulator.SimulateKeyUp(record[playIndex].keyCode);
            }

            isPlaying = false;
            nLoops = 0;
        }

        private void Play()
        {
            if (!isPlaying) return;

            KeyTime kt = record[playIndex];
            // An event fires only once the clock has strictly passed its timestamp, and each call
            // fires at most one event, so several events due at the same moment go out on
            // successive calls.
            if (!(time > kt.time)) return;
            switch (kt.state)
            {
                case KeyTime.State.Down:
                    InputSimulator.SimulateKeyDown(kt.keyCode);
                    break;
                case KeyTime.State.Up:
                    InputSimulator.SimulateKeyUp(kt.keyCode);
                    break;
                case KeyTime.State.Press:
                    InputSimulator.SimulateKeyPress(kt.keyCode);
                    break;
            }

            playIndex++;
            if (playIndex >= record.Count)
            {
                // Looping restarts from index 0 with the clock reset. Otherwise playIndex steps
                // back to the last valid entry before StopPlaying reads it.
                if (doLoops)
                {
                    StartPlaying();
                    nLoops++;
                }
                else
                {
                    playIndex--;
                    StopPlaying();
                }
            }
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            fileName = GUILayout.TextField(fileName);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            if (!isRecording)
            {
                if (GUILayout.Button("Start Recording"))
                    StartRecording();
            }
            else
            {
                if (GUILayout.Button("Stop Recording"))
                    StopRecording();
            }

            if (GUILayout.Button("Load Record"))
                LoadRecord();

            GUILayout.EndHorizontal();

            PrintTimeline();

            GUILayout.BeginHorizontal();
            if (!isPlaying)
            {
                // Any() is checked first, so the Play button is not drawn at all for an empty
                // record.
                if (record.Any() && GUILayout.Button("Play"))
                    StartPlaying();
            }
            else
            {
                
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Stop"))
                    StopPlaying();

                GUILayout.Label(string.Format("{0:00.00} - {1}", time, nLoops));

                doLoops = GUILayout.Toggle(doLoops, "Do loops");
                
                GUILayout.EndHorizontal();
            }
            GUILayout.EndHorizontal();

            // Playback advances here, once per PrintWindow call, after the controls have been
            // handled.
            Play();
        }

        void PrintTimeline()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            
            for (int i = 0; i < record.Count; i++)
            {
                GUILayout.BeginHorizontal();
                GUI.contentColor = GetLineColor(i);
                GUILayout.Label(record[i].ToString());
                
                GUILayout.EndHorizontal();
            }
            
            // The content colour is reset so controls drawn after the timeline are not tinted.
            GUI.contentColor = Color.white;
            GUILayout.EndScrollView();
        }

        Color GetLineColor(int index)
        {
            // While playing, this highlights the pending Press (green) or Up (blue) at playIndex,
            // and the Down just sent at playIndex minus one (green).
            if (isPlaying)
            {
                KeyTime kt = record[index];

                if (kt.state == KeyTime.State.Press && index == playIndex)
                    return Color.green;
                if (kt.state == KeyTime.State.Up && index == playIndex)
                    return Color.blue;
                if (kt.state == KeyTime.State.Down && index == playIndex - 1)
                    return Color.green;
            }
            return Color.white;
        }
    }
}
