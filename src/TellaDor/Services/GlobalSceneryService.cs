/*
 * Loads a scenery scene either through the bundle service or through Unity's scene manager,
 * depending on a serialized field. Once loading finishes it raises the scenery-loaded event with
 * the scene name. It needs no setup, so it reports ready as soon as it is initialized.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads the scenery scenes, through the bundle service or directly from the application's scenes
    /// (asset manager), and tells when a scenery has been loaded.
    /// </summary>
    public class GlobalSceneryService : MonoBehaviour, IGlobalSceneryService
    {
        public LoadFromSource loadSceneFrom = LoadFromSource.Bundle;

        [Inject] private IBundleService bundleService;

        private readonly string logTag = typeof(GlobalSceneryService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event SceneryLoaded OnSceneryLoaded;

        public LoadFromSource LoadSceneFrom { get { return loadSceneFrom; } }

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void LoadScene(string sceneName)
        {
            LoadScenery(sceneName, LoadSceneMode.Single);
        }

        public void LoadSceneAdditive(string sceneName)
        {
            LoadScenery(sceneName, LoadSceneMode.Additive);
        }

        private void LoadScenery(string sceneName, LoadSceneMode mode)
        {
            Debug.Log($"{logTag} Loading scenery {sceneName} ({mode}) from {loadSceneFrom}");
            if (loadSceneFrom == LoadFromSource.Bundle)
            {
                // Single replaces the loaded scenes and Additive adds to them; the bundle service
                // takes a separate call for each.
                if (mode == LoadSceneMode.Single)
                {
                    bundleService.LoadScene(sceneName, OnBundleSceneStatus);
                }
                else
                {
                    bundleService.LoadSceneAdditive(sceneName, OnBundleSceneStatus);
                }
                return;
            }

            var operation = SceneManager.LoadSceneAsync(sceneName, mode);
            // LoadSceneAsync returns null when the scene cannot be found. That case is reported
            // through the service-failure event, and no scenery event follows.
            if (operation == null)
            {
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_SCENE_NOT_FOUND,
                    string.Format("Scene [{0}] not found", sceneName));
                return;
            }
            operation.completed += op => SceneryReady(sceneName);
        }

        private void OnBundleSceneStatus(string sceneName, BundleLoadStatus status)
        {
            // Only the finished status counts. Other statuses are ignored, so a bundle load that
            // never finishes raises no event here.
            if (status == BundleLoadStatus.FINISHED)
            {
                SceneryReady(sceneName);
            }
        }

        private void SceneryReady(string sceneName)
        {
            Debug.Log($"{logTag} Scenery {sceneName} loaded");
            OnSceneryLoaded?.Invoke(sceneName);
        }
    }
}
