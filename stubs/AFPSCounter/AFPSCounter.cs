// Stand-in for CodeStage.AdvancedFPSCounter.AFPSCounter (Advanced FPS Counter): the counter component with its FPS
// and memory counters. As the counter does, each update interval (0.5 s of the player loop's unscaled time) it reads
// the frames counted over that time and their average since the start, and the memory in use: allocated and reserved
// (the Profiler's figures, in bytes). Nothing renders here: the render time stays 0.
using CodeStage.AdvancedFPSCounter.CountersData;
using UnityEngine;
using UnityEngine.Profiling;

namespace CodeStage.AdvancedFPSCounter
{
    public class AFPSCounter : MonoBehaviour
    {
        private const float UpdateInterval = 0.5f;

        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();

        private int frames;
        private float elapsed;
        private int readings;
        private float fpsSum;

        private void Update()
        {
            frames++;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed < UpdateInterval)
            {
                return;
            }

            var fps = frames / elapsed;
            readings++;
            fpsSum += fps;
            fpsCounter.LastValue = Mathf.RoundToInt(fps);
            fpsCounter.LastAverageValue = Mathf.RoundToInt(fpsSum / readings);
            memoryCounter.LastAllocatedValue = Profiler.GetTotalAllocatedMemoryLong();
            memoryCounter.LastTotalValue = Profiler.GetTotalReservedMemoryLong();
            frames = 0;
            elapsed = 0f;
        }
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
