// Stand-in for UnityEngine.Time (Unity engine): the clock of the player loop, advanced frame by frame
// by the host (UnityHost.Frame); realtimeSinceStartup follows the same frames, unscaled.
namespace UnityEngine
{
    public static class Time
    {
        private static float timeScaleValue = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float smoothDeltaTime { get; private set; }
        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; private set; }

        private static float levelLoadTime;

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        internal static void Advance(float unscaledDelta)
        {
            unscaledDeltaTime = unscaledDelta;
            unscaledTime += unscaledDelta;
            deltaTime = Mathf.Min(unscaledDelta, maximumDeltaTime) * timeScaleValue;
            time += deltaTime;
            smoothDeltaTime = frameCount == 0 ? deltaTime : Mathf.Lerp(smoothDeltaTime, deltaTime, 0.2f);
        }

        internal static void StepFixed()
        {
            fixedTime += fixedDeltaTime;
            fixedUnscaledTime += fixedDeltaTime;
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
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = fixedUnscaledTime = smoothDeltaTime = 0f;
            levelLoadTime = 0f;
            frameCount = 0;
            timeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
