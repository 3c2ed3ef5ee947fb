/*
 * Attaches this object's Canvas to a scene camera at plane distance 2 and lets the user step
 * through cameras. OnEnable picks the first camera found; NextCamera moves to the next one.
 */
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.VR
{
    public class PerformanceDebuggerVR : MonoBehaviour
    {
        private void OnEnable()
        {
            Camera[] cameras = FindObjectsOfType<Camera>();
            Canvas canvas = GetComponent<Canvas>();
            canvas.worldCamera = cameras[0];
            canvas.planeDistance = 2;
        }

        public void NextCamera()
        {
            Canvas canvas = GetComponent<Canvas>();
            var cameras = FindObjectsOfType<Camera>().ToList();
            int index = cameras.IndexOf(canvas.worldCamera);
            // After the last camera the index wraps to 0; a camera no longer found gives -1, which
            // also steps to 0.
            index = index == cameras.Count - 1 ? 0 : index + 1;
            canvas.worldCamera = cameras[index];
            canvas.planeDistance = 2;
        }
    }
}
