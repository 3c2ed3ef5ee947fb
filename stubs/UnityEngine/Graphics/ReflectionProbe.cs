// Stand-in for UnityEngine.ReflectionProbe (Unity engine): a holder of the probe's intensity.
namespace UnityEngine
{
    public sealed class ReflectionProbe : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
