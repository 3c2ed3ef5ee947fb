/*
 * Manifest query contract that returns all or direct dependencies of a bundle, and the full bundle
 * list with or without variants, plus the IManager lifecycle.
 */
namespace ResourceSystem.AssetBundleSystem
{
    public interface IManifestManager : IManager
    {
        string[] GetAllDependencies(string assetBundleName);
        string[] GetDirectDependencies(string assetBundleName);
        string[] GetAllAssetBundles();
        string[] GetAllAssetBundlesWithVariant();
    }
}
