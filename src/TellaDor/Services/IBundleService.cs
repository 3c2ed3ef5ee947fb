/*
 * Global service for asset bundles. It loads single assets, asset groups, resources and scenes,
 * each reporting back through a callback. Events report versions and loading progress, and bundles
 * can be unloaded one by one, all at once, or per scene.
 */
using System;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IBundleService : IGlobalService
    {
        event BundleManagerVersion OnBundleVersionResult;

        event LoadingBundle OnLoadingBundle;

        string ReadLatestVersion();
        void LoadAsset(string name, Action<UnityEngine.Object> onLoad);
        void LoadAssets(string[] names, Action<UnityEngine.Object[]> onLoad);
        void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> onLoad);
        void LoadFromResources(string name, Action<UnityEngine.Object> onLoad);
        void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad);

        /// <summary>
        /// Reports each stage through onStatusChanged, passing the scene name and a
        /// BundleLoadStatus.
        /// </summary>
        void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);

        void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);
        void LoadSceneBundle(string sceneName, Action OnBundleLoaded);

        string[] GetLoadedAssetBundlesName();
        /// <summary>
        /// Reads from bundles when no source is given.
        /// </summary>
        string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle);

        void InitBundlesForScene();

        bool UnloadBundle(string bundleName, bool clean);

        void UnloadBundles();
        void UnloadSceneBundle(string sceneName);
    }
}
