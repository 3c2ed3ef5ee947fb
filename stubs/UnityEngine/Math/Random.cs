// Stand-in for UnityEngine.Random (Unity engine): Unity's static random numbers, backed by System.Random.

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static readonly System.Random s_Random = new System.Random();

        // Float draws take one of 2^24 + 1 evenly spaced values in [0, 1], both ends included.
        private const int UnitSteps = 1 << 24;

        // A float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            int steps;
            lock (s_Lock)
            {
                steps = s_Random.Next(0, UnitSteps + 1);
            }
            float f = steps / (float)UnitSteps;
            return minInclusive + (maxInclusive - minInclusive) * f;
        }

        // An int in [minInclusive, maxExclusive); returns minInclusive when the range is empty, and counts down when max < min, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (s_Lock)
            {
                if (minInclusive < maxExclusive)
                {
                    return (int)(minInclusive + (long)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive)));
                }
                return (int)(minInclusive - (long)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
        }
    }
}
