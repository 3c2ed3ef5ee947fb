/*
 * A debug panel that reads and writes the settings of the injected frame-rate service each time
 * PrintWindow runs. Two buttons pass true or false to EnableCameras. Each of the nine text fields
 * shows one value from the service or its RateSetting, parses the edited text and writes the
 * result straight back. The window caches nothing itself, so the service holds all the state and
 * edits take effect at once.
 */
using System;

using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class FrameRateWindow : BaseWindow
    {
        /// <summary>
        /// Fixed size returned by WindowSize; it is readonly, so the window size never changes at
        /// runtime.
        /// </summary>
        private readonly Vector2 size = new Vector2(400, 700);

        /// <summary>
        /// Filled by Zenject injection; it stays null when the window was not injected, and
        /// PrintWindow checks for that before using it.
        /// </summary>
        [Zenject.Inject]
        private TellaDor.Services.IFrameRateService frameRateService;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
        }

        protected override void PrintWindow()
        {
            // Without the service every field below would dereference null, so only a notice is
            // drawn.
            if (frameRateService == null)
            {
                GUILayout.Label("Services Not Found");
                return;
            }

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable FrameRateService"))
                frameRateService.EnableCameras(true);

            if (GUILayout.Button("Disable FrameRateService"))
                frameRateService.EnableCameras(false);

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("WaitingTimeToRefresh");
            // Immediate-mode round trip: the current value is formatted into the field and the
            // returned text is parsed, and if parsing fails the old value is written back
            // unchanged. For example, editing "0.5" into "0.5x" keeps 0.5, and the field shows
            // "0.5" again on the next pass. string.Format and float.TryParse both use the current
            // culture, so they agree on the decimal separator.
            frameRateService.WaitingTimeToRefresh = float.TryParse(GUILayout.TextField(string.Format("{0}", frameRateService.WaitingTimeToRefresh)), out var waiting) ? waiting : frameRateService.WaitingTimeToRefresh;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("HighFrameRate");
            // Same round trip for the integer rates; Int32.TryParse rejects decimals, so typing
            // "30.5" keeps the previous value.
            frameRateService.RateSetting.HighFrameRate = Int32.TryParse(GUILayout.TextField(frameRateService.RateSetting.HighFrameRate.ToString()), out var high) ? high : frameRateService.RateSetting.HighFrameRate;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("MidHighFrameRate");
            frameRateService.RateSetting.MidHighFrameRate = Int32.TryParse(GUILayout.TextField(frameRateService.RateSetting.MidHighFrameRate.ToString()), out var midHigh) ? midHigh : frameRateService.RateSetting.MidHighFrameRate;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("MidLowFrameRate");
            frameRateService.RateSetting.MidLowFrameRate = Int32.TryParse(GUILayout.TextField(frameRateService.RateSetting.MidLowFrameRate.ToString()), out var midLow) ? midLow : frameRateService.RateSetting.MidLowFrameRate;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("LowFrameRate");
            frameRateService.RateSetting.LowFrameRate = Int32.TryParse(GUILayout.TextField(frameRateService.RateSetting.LowFrameRate.ToString()), out var low) ? low : frameRateService.RateSetting.LowFrameRate;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("HighUpdateInterval");
            // The update intervals are floats and follow the float pattern above, not the integer
            // one.
            frameRateService.RateSetting.HighUpdateInterval = Single.TryParse(GUILayout.TextField(string.Format("{0}", frameRateService.RateSetting.HighUpdateInterval)), out var highInterval) ? highInterval : frameRateService.RateSetting.HighUpdateInterval;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("MidHighUpdateInterval");
            frameRateService.RateSetting.MidHighUpdateInterval = Single.TryParse(GUILayout.TextField(string.Format("{0}", frameRateService.RateSetting.MidHighUpdateInterval)), out var midHighInterval) ? midHighInterval : frameRateService.RateSetting.MidHighUpdateInterval;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("MidLowUpdateInterval");
            frameRateService.RateSetting.MidLowUpdateInterval = Single.TryParse(GUILayout.TextField(string.Format("{0}", frameRateService.RateSetting.MidLowUpdateInterval)), out var midLowInterval) ? midLowInterval : frameRateService.RateSetting.MidLowUpdateInterval;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("LowUpdateInterval");
            frameRateService.RateSetting.LowUpdateInterval = Single.TryParse(GUILayout.TextField(string.Format("{0}", frameRateService.RateSetting.LowUpdateInterval)), out var lowInterval) ? lowInterval : frameRateService.RateSetting.LowUpdateInterval;

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }
    }
}
