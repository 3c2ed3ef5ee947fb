/*
 * Shows a frame-rate readout colored by threshold. Update counts frames and, once each 0.1 s
 * period ends, Calculate turns the count into frames per second; the text is redrawn every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class FPSWindow : MonoBehaviour
    {
        private const float fpsMeasurePeriod = 0.1f;
        private int fpsAccumulator = 0;
        private float fpsNextPeriod = 0;
        private int currentFps;
        public Text text;

        private void Start()
        {
            fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        }

        private void Update()
        {
            fpsAccumulator++;

            if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                Calculate();
            }
            PrintWindow();
        }

        private void Calculate()
        {
            // Nine frames in a 0.1 s period give 90 FPS.
            currentFps = (int)(fpsAccumulator / fpsMeasurePeriod);
            fpsAccumulator = 0;
            // The deadline advances by one period instead of restarting from the current time.
            fpsNextPeriod += fpsMeasurePeriod;
        }

        protected void PrintWindow()
        {
            string text = string.Format(" {0} FPS \n", currentFps);
            this.text.text = text;
            this.text.color = GetColor();
        }

        /// <summary>
        /// Below 60 red, 60 to 74 yellow, 75 and above green.
        /// </summary>
        private Color GetColor()
        {
            if (currentFps < 60)
            {
                return Color.red;
            }
            else if (currentFps < 75)
            {
                return Color.yellow;
            }
            return Color.green;
        }
    }
}
