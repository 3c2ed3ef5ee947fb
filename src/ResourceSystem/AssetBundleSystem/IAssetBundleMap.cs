/*
 * Lookup contract that maps asset and scene names to bundle names and filters scene names with a
 * caller predicate, along with IManager's Init and Dispose.
 */
namespace ResourceSystem.AssetBundleSystem
{
    public interface IAssetBundleMap : IManager
    {
        string GetBundleContainingAsset(string assetName);
        string GetBundleContainingScene(string sceneName);
        string[] GetScenesFilterByName(System.Func<string, bool> predicate);
    }
}
