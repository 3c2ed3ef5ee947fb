/*
 * A fixed help panel that lists keyboard shortcut labels in a scrollable column. It only draws
 * text and reads no input, so nothing here checks that the listed bindings are real.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class HelpWindow : BaseWindow
    {
        /// <summary>
        /// Initial scroll offset, which BeginScrollView replaces on every draw so the user's scroll
        /// position survives between passes.
        /// </summary>
        private Vector2 scroll = new Vector2(250, 362);

        private readonly Vector2 size = new Vector2(250, 400);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        /// <summary>
        /// No setup is needed because the content is fixed text.
        /// </summary>
        protected override void DoStart()
        {
        }

        protected override void PrintWindow()
        {
            // All labels sit inside one scroll view, so the list stays reachable when it is taller
            // than the window's 400-pixel height.
            scroll = GUILayout.BeginScrollView(scroll);
            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();
            GUILayout.Label("Q: ChangeDayTime +");
            GUILayout.Label("W: ChangeWeather +");
            GUILayout.Label("Ctrl + Q: Fog +");
            GUILayout.Label("Ctrl + W: Aquaplaning +");
            GUILayout.Label("Ctrl + E: Oil +");
            GUILayout.Label("Ctrl + T: DegradedAsphalt +");
            GUILayout.Label("Ctrl + KeypadPlus: UpIntensityWeahter");
            GUILayout.Label("Ctrl + KeypadMinus: DownIntensityWeahter");
            GUILayout.Label("F: DustCloud +");
            GUILayout.Label("Shift + Z: ThicknessSnow0 +");
            GUILayout.Label("Shift + X: ThicknessSnow15 +");
            GUILayout.Label("Shift + C: ThicknessSnow30 +");
            GUILayout.Label("Shift + V: ThicknessSnow40 +");
            GUILayout.Label("F9-F10-F11: WipersSpeed");
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
        }
    }
}
