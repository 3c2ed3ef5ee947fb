// Stand-in for UnityEngine.QualitySettings (Unity engine): a holder of the settings of each quality level
// (six levels, as a new Unity project has, all starting from the same values); SetQualityLevel switches
// the level whose settings are read and set. Nothing is rendered with them here.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public static class QualitySettings
    {
        private sealed class Level
        {
            internal AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            internal int antiAliasing = 2;
            internal float lodBias = 2f;
            internal int maximumLODLevel;
            internal ShadowQuality shadows = ShadowQuality.All;
            internal ShadowResolution shadowResolution = ShadowResolution.VeryHigh;
            internal ShadowProjection shadowProjection = ShadowProjection.StableFit;
            internal float shadowDistance = 150f;
            internal float shadowNearPlaneOffset = 3f;
            internal int shadowCascades = 4;
            internal float shadowCascade2Split = 1f / 3f;
            internal Vector3 shadowCascade4Split = new Vector3(0.067f, 0.2f, 0.467f);
            internal int vSyncCount = 1;
            internal int pixelLightCount = 4;
            internal bool realtimeReflectionProbes = true;
            internal int maxQueuedFrames = 2;
        }

        private static readonly Level[] levels = { new Level(), new Level(), new Level(), new Level(), new Level(), new Level() };
        private static int current = levels.Length - 1;

        private static Level level
        {
            get { return levels[current]; }
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // The applyExpensiveChanges argument is ignored here, whereas Unity uses it to decide
            // whether changes that are costly to apply, such as anti-aliasing, are applied now;
            // only the selected level changes.
            current = Mathf.Clamp(index, 0, levels.Length - 1);
        }

        public static AnisotropicFiltering anisotropicFiltering
        {
            get { return level.anisotropicFiltering; }
            set { level.anisotropicFiltering = value; }
        }

        public static int antiAliasing
        {
            get { return level.antiAliasing; }
            set { level.antiAliasing = value; }
        }

        public static float lodBias
        {
            get { return level.lodBias; }
            set { level.lodBias = value; }
        }

        public static int maximumLODLevel
        {
            get { return level.maximumLODLevel; }
            set { level.maximumLODLevel = value; }
        }

        public static ShadowQuality shadows
        {
            get { return level.shadows; }
            set { level.shadows = value; }
        }

        public static ShadowResolution shadowResolution
        {
            get { return level.shadowResolution; }
            set { level.shadowResolution = value; }
        }

        public static ShadowProjection shadowProjection
        {
            get { return level.shadowProjection; }
            set { level.shadowProjection = value; }
        }

        public static float shadowDistance
        {
            get { return level.shadowDistance; }
            set { level.shadowDistance = value; }
        }

        public static float shadowNearPlaneOffset
        {
            get { return level.shadowNearPlaneOffset; }
            set { level.shadowNearPlaneOffset = value; }
        }

        public static int shadowCascades
        {
            get { return level.shadowCascades; }
            set { level.shadowCascades = value; }
        }

        public static float shadowCascade2Split
        {
            get { return level.shadowCascade2Split; }
            set { level.shadowCascade2Split = value; }
        }

        public static Vector3 shadowCascade4Split
        {
            get { return level.shadowCascade4Split; }
            set { level.shadowCascade4Split = value; }
        }

        public static int vSyncCount
        {
            get { return level.vSyncCount; }
            set { level.vSyncCount = value; }
        }

        public static int pixelLightCount
        {
            get { return level.pixelLightCount; }
            set { level.pixelLightCount = value; }
        }

        public static bool realtimeReflectionProbes
        {
            get { return level.realtimeReflectionProbes; }
            set { level.realtimeReflectionProbes = value; }
        }

        public static int maxQueuedFrames
        {
            get { return level.maxQueuedFrames; }
            set { level.maxQueuedFrames = value; }
        }
    }
}
