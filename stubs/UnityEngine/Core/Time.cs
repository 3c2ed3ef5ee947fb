// Stand-in for UnityEngine.Time (Unity engine): the clock of the player loop, advanced frame by frame
// by the host (UnityHost.Frame); realtimeSinceStartup follows the same frames, unscaled.
namespace UnityEngine
{
    public static class Time
    {
        // Unity's default maximum frame time.
        private const float MaximumDeltaTime = 0.3333333f;

        public static float time { get; private set; }
        /// <summary>
        /// Inside FixedUpdate Unity returns fixedDeltaTime here; this stub does not.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }
        public static int frameCount { get; private set; }

        private static float levelLoadTime;

        internal static void Advance(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            unscaledTime += unscaledDelta;
            // No timeScale in this stub: Unity also multiplies deltaTime by Time.timeScale.
            deltaTime = Mathf.Min(unscaledDelta, MaximumDeltaTime);
            time += deltaTime;
        }

        internal static void StepFixed()
        {
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFrame()
        {
            frameCount++;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void ResetTime()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            levelLoadTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
