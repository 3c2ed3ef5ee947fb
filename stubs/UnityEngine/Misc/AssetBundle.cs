// Stand-in for UnityEngine.AssetBundle (Unity engine): src/ only names the type (its loaders are the
// project's own interfaces), so it is an asset with nothing in it.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}
