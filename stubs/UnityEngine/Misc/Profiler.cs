// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): memory figures of this process, from the
// .NET garbage collector (the managed heap, Unity's "Mono" heap) and the process's memory.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long usedHeapSizeLong
        {
            get { return Environment.WorkingSet; }
        }

        public static long GetMonoHeapSizeLong()
        {
            return GC.GetGCMemoryInfo().TotalCommittedBytes;
        }

        public static long GetTotalAllocatedMemoryLong()
        {
            return GC.GetTotalMemory(false);
        }

        public static long GetTotalReservedMemoryLong()
        {
            return Reserved(GetTotalAllocatedMemoryLong());
        }

        public static long GetTotalUnusedReservedMemoryLong()
        {
            var allocated = GetTotalAllocatedMemoryLong();
            return Reserved(allocated) - allocated;
        }

        private static long Reserved(long allocated)
        {
            using (var process = Process.GetCurrentProcess())
            {
                return Math.Max(process.PrivateMemorySize64, allocated);
            }
        }
    }
}
