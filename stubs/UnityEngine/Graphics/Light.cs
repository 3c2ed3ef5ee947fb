// Stand-in for UnityEngine.Light, LightBakingOutput, LightmapBakeType and LensFlare (Unity engine):
// holders of the light's settings; nothing is lit.
namespace UnityEngine
{
    public enum LightmapBakeType
    {
        Realtime = 4
    }

    public struct LightBakingOutput
    {
        public LightmapBakeType lightmapBakeType;
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public float spotAngle { get; set; } = 30f;

        public int cullingMask { get; set; } = -1;

        public LightBakingOutput bakingOutput { get; set; } = new LightBakingOutput { lightmapBakeType = LightmapBakeType.Realtime };
    }

    public sealed class LensFlare : Behaviour
    {
    }
}
