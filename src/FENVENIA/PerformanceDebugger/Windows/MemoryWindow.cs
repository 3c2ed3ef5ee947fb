/*
 * Shows Unity profiler memory figures in gigabytes, read again on every GUI pass. Buttons unload
 * unused assets, force a garbage collection, or do both in that order.
 */
using UnityEngine;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class MemoryWindow : BaseWindow
    {
        /// <summary>
        /// Converts bytes to decimal gigabytes: 1,500,000,000 bytes × 1e-9 prints as 1.50.
        /// </summary>
        float toGB = 1e-9f;
        Vector2 size = new Vector2(300, 180);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Unity Memory: {Profiler.usedHeapSizeLong * toGB:0.00}");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Mono Heap: {Profiler.GetMonoHeapSizeLong() * toGB:0.00}");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Total Allocated Memory: {Profiler.GetTotalAllocatedMemoryLong() * toGB:0.00}");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Total Reserved: {Profiler.GetTotalReservedMemoryLong() * toGB:0.00}");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Unused Reserved: {Profiler.GetTotalUnusedReservedMemoryLong() * toGB:0.00}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Remove Unused Assets"))
            {
                Resources.UnloadUnusedAssets();
            }
            if (GUILayout.Button("GC.Collect"))
            {
                System.GC.Collect();
            }
            if (GUILayout.Button("Both"))
            {
                // UnloadUnusedAssets starts an asynchronous operation that is not waited on here,
                // so the collection runs as soon as the unload has been started.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            GUILayout.EndHorizontal();
        }
    }
}
