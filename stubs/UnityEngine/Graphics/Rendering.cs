// Stand-in for the namespace UnityEngine.Rendering (Unity engine): the blend factors that src/ writes
// into materials.
namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        OneMinusSrcAlpha = 10
    }
}
