/*
 * Init and Dispose lifecycle contract, extended by the map, load, manifest and variant manager
 * contracts.
 */
namespace ResourceSystem.AssetBundleSystem
{
    public interface IManager
    {
        void Init();
        void Dispose();
    }
}
