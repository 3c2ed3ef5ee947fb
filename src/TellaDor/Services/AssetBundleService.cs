/*
 * Serves assets and bundles from Resources and scenes from the build's scene list, all
 * synchronously except scene loads, which complete through the load operation's completed event.
 * Failures are logged and raised through OnServiceFailed, and the caller's callback still runs.
 * Loaded bundle folders and scene names are kept in two collections, which are reported together
 * by GetLoadedAssetBundlesName and pruned by the unload methods. GlobalInitialization must run
 * first, since the version is read from the application there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads the simulator's content. A bundle is a folder of Resources, its assets load by name from Resources,
    /// and its scenes are the scenes of the application, loaded by name through the SceneManager. Content that is
    /// not there is reported through OnServiceFailed (and the asset callbacks get null).
    /// </summary>
    public class AssetBundleService : MonoBehaviour, IBundleService
    {
        private readonly string logTag = typeof(AssetBundleService).Name;
        private readonly List<string> loadedBundles = new List<string>();
        /// <summary>
        /// Key and value are both the stripped scene name; the map only records which scenes were
        /// loaded through this service.
        /// </summary>
        private readonly Dictionary<string, string> sceneBundles = new Dictionary<string, string>();
        private string version;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event BundleManagerVersion OnBundleVersionResult;
        public event LoadingBundle OnLoadingBundle;

        public void GlobalInitialization()
        {
            // Keeps the service alive across Single scene loads made by LoadScene.
            DontDestroyOnLoad(gameObject);
            version = Application.version;
            Debug.Log($"{logTag} Content version {version}");

            IsServiceReady = true;
            // The version event is raised before the ready event.
            OnBundleVersionResult?.Invoke(version);
            OnServiceReady?.Invoke(this);
        }

        public string ReadLatestVersion()
        {
            return version;
        }

        public void LoadAsset(string name, Action<UnityEngine.Object> onLoad)
        {
            var asset = Resources.Load(name);
            if (asset == null)
            {
                // A missing asset still reaches onLoad, as null, right after the failure is
                // reported.
                Fail(ErrorCodes.CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE, string.Format("Asset [{0}] not found", name));
            }
            onLoad(asset);
        }

        public void LoadAssets(string[] names, Action<UnityEngine.Object[]> onLoad)
        {
            // Each name is loaded synchronously, so missing ones leave nulls in the array and
            // raise one failure each.
            onLoad(names.Select(LoadAsset).ToArray());
        }

        public void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> onLoad)
        {
            // The extension is stripped only when the name ends with it. For example, "Car.prefab"
            // with ".prefab" loads "Car", while "Car" is used as it is.
            onLoad(names.Select(name => LoadAsset(name.EndsWith(extension) ? name.Substring(0, name.Length - extension.Length) : name)).ToArray());
        }

        public void LoadFromResources(string name, Action<UnityEngine.Object> onLoad)
        {
            LoadAsset(name, onLoad);
        }

        public void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad)
        {
            OnLoadingBundle?.Invoke(bundleName);
            // Loads everything under the Resources folder of that name; an empty result counts as
            // a missing bundle and is not recorded.
            var assets = Resources.LoadAll(bundleName);
            if (assets.Length == 0)
            {
                Fail(ErrorCodes.CODE_BUNDLES_BUNDLE_NOT_FOUND, string.Format("Bundle [{0}] not found", bundleName));
            }
            else if (!loadedBundles.Contains(bundleName))
            {
                loadedBundles.Add(bundleName);
            }
            // onLoad runs even on failure, with the empty array.
            onLoad(assets);
        }

        public void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
        {
            LoadScene(sceneName, LoadSceneMode.Single, onStatusChanged);
        }

        public void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
        {
            LoadScene(sceneName, LoadSceneMode.Additive, onStatusChanged);
        }

        public void LoadSceneBundle(string sceneName, Action OnBundleLoaded)
        {
            LoadScene(sceneName, LoadSceneMode.Additive, (scene, status) =>
            {
                // Only the FINISHED status is passed on; STARTED is swallowed.
                if (status == BundleLoadStatus.FINISHED)
                {
                    OnBundleLoaded();
                }
            });
        }

        private void LoadScene(string sceneName, LoadSceneMode mode, Action<string, BundleLoadStatus> onStatusChanged)
        {
            var name = SceneName(sceneName);
            if (!Application.CanStreamedLevelBeLoaded(name))
            {
                // A scene not in the build fails here, and onStatusChanged is never called.
                Fail(ErrorCodes.CODE_BUNDLES_SCENE_NOT_FOUND, string.Format("Scene [{0}] not found", sceneName));
                return;
            }

            OnLoadingBundle?.Invoke(name);
            // STARTED is reported synchronously, before the asynchronous load is requested.
            onStatusChanged(name, BundleLoadStatus.STARTED);
            var operation = SceneManager.LoadSceneAsync(name, mode);
            // Recorded as soon as the load starts, not when it completes.
            sceneBundles[name] = name;
            // FINISHED arrives later, when the asynchronous operation completes.
            operation.completed += op => onStatusChanged(name, BundleLoadStatus.FINISHED);
        }

        public string[] GetLoadedAssetBundlesName()
        {
            // Resources folder names come first, then scene names.
            return loadedBundles.Concat(sceneBundles.Values).ToArray();
        }

        /// <summary>
        /// The scenes of a scenery: here every scenery is the one scene of its name.
        /// </summary>
        public string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle)
        {
            // The name is returned as given, not the stripped scene name that was checked.
            return Application.CanStreamedLevelBeLoaded(SceneName(name)) ? new[] { name } : new string[0];
        }

        public void InitBundlesForScene()
        {
            Resources.UnloadUnusedAssets();
        }

        public bool UnloadBundle(string bundleName, bool clean)
        {
            if (clean)
            {
                Resources.UnloadUnusedAssets();
            }
            // Returns whether the folder had been recorded; the clean unload happens either way.
            return loadedBundles.Remove(bundleName);
        }

        public void UnloadBundles()
        {
            loadedBundles.Clear();
            Resources.UnloadUnusedAssets();
        }

        public void UnloadSceneBundle(string sceneName)
        {
            var name = SceneName(sceneName);
            // Only scenes recorded by LoadScene are unloaded, and only when they are currently
            // loaded.
            if (sceneBundles.Remove(name) && SceneManager.GetSceneByName(name).isLoaded)
            {
                SceneManager.UnloadSceneAsync(name);
            }
        }

        private UnityEngine.Object LoadAsset(string name)
        {
            UnityEngine.Object asset = null;
            // The callback form runs synchronously, so the local is set before it is returned.
            LoadAsset(name, loaded => asset = loaded);
            return asset;
        }

        private void Fail(int code, string reason)
        {
            Debug.LogError($"{logTag} {reason}");
            OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_BUNDLES, code, reason);
        }

        // A scene path of a bundle ("Assets/.../Name.unity") names the scene "Name".
        private static string SceneName(string scenePath)
        {
            // "Assets/Scenes/Town.unity" gives "Town". A name with no '/' gives LastIndexOf -1, so
            // the substring starts at 0 and the whole string is kept.
            var name = scenePath.Substring(scenePath.LastIndexOf('/') + 1);
            return name.EndsWith(".unity") ? name.Substring(0, name.Length - ".unity".Length) : name;
        }
    }
}
