using CodeStage.AdvancedFPSCounter;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger
{
    /// <summary>
    /// The performance debugger's root object: it survives scene loads with its windows and holds the FPS counter
    /// that the FPS window reads.
    /// </summary>
    public class PerformanceDebuggerManager : MonoBehaviour
    {
        public AFPSCounter afps;

        private void Awake()
        {
            // Keeps the debugger and its windows alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // A counter set in the inspector is used as is; otherwise the first one among the
            // children is taken.
            if (afps == null)
            {
                afps = GetComponentInChildren<AFPSCounter>();
            }
        }
    }
}
