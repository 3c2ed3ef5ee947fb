// Stand-in for CodeStage.AdvancedFPSCounter.AFPSCounter (Advanced FPS Counter): the counter component
// with its FPS and memory counters. They are holders: their last values are what the host or a test sets.
using CodeStage.AdvancedFPSCounter.CountersData;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public class AFPSCounter : MonoBehaviour
    {
        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();
    }
}

namespace CodeStage.AdvancedFPSCounter.CountersData
{
    [System.Serializable]
    public class FPSCounterData
    {
        public int LastValue { get; set; }
        public int LastAverageValue { get; set; }
        public float LastRenderValue { get; set; }
    }

    [System.Serializable]
    public class MemoryCounterData
    {
        public long LastAllocatedValue { get; set; }
        public long LastTotalValue { get; set; }
    }
}
