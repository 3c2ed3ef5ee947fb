/*
 * Variant contract that holds a Variants array, sets it from a string array, and remaps or checks
 * bundle names against it.
 */
namespace ResourceSystem.AssetBundleSystem
{
    public interface IVariantManager : IManager
    {
        string[] Variants { get; }

        string RemapVariantName(string assetBundleName);
        void SetVariant(string[] variants);
        bool HasVariantAvailable(string assetBundleName);
    }
}
