/*
 * Asset bundle loading contract built on IManager that loads bundles with their dependencies,
 * single assets, scenes and whole-bundle contents, and lists the loaded bundles. It also tracks a
 * cache depth that callers raise and lower through paired methods, and an unload that works from
 * the current depth.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public interface ILoadManager : IManager
    {
        void LoadAllScenesFromBundle(string bundleName);
        void UnloadAllFromCurrentDepth();
        AssetBundle LoadBundleAndDependencies(string bundleName);
        T LoadAsset<T>(string assetName) where T : Object;
        void LoadScene(string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode);
        /// <summary>
        /// Returns an IEnumerator, so callers can run it as a Unity coroutine instead of blocking
        /// like LoadScene.
        /// </summary>
        System.Collections.IEnumerator LoadSceneAsync(string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode);
        void LoadBundleThatContainsScene(string assetName);
        void UnloadBundleThatContainsScene(string sceneName);
        Object[] LoadAllObjectsFromBundle(string bundleName);
        void IncreaseCacheDepth();
        void DecreaseCacheDepth();
        IEnumerable<AssetBundle> GetLoadedAssetBundles();
    }
}
