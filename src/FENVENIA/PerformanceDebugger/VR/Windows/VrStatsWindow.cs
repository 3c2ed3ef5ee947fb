/*
 * Redraws every frame a text with the XR GPU time for the last frame, the frame present count and
 * the dropped frame count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class VrStatsWindow : MonoBehaviour
    {
        public Text text;

        private void Update()
        {
            PrintWindow();
        }

        protected void PrintWindow()
        {
            int frames = 0;
            XRStats.TryGetDroppedFrameCount(out frames);

            int presentCount = 0;
            XRStats.TryGetFramePresentCount(out presentCount);

            float gpu = 0;
            XRStats.TryGetGPUTimeLastFrame(out gpu);

            // Values appear in the order GPU time, present count, dropped count, matching the
            // labels.
            string text = string.Format(" {0} GPU Last Frame \n {1} Frame Count \n {2} Dropped Count \n", gpu, presentCount, frames);
            this.text.text = text;
        }
    }
}
