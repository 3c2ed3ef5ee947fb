/*
 * Raw asset bundle loader contract: a bundle path, and a load by bundle name that returns an
 * AssetBundle.
 */
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public interface IAssetBundleLoaderRaw
    {
        string BundlePath { get; }
        AssetBundle Load(string bundleName);
    }
}
