/*
 * Works out the scenery name, asks the bundle service for its scene paths, reduces them to scene
 * names, and loads the ones that aren't loaded yet. It tracks pendingScenes through
 * OnSceneryLoaded until the list is empty, then unsubscribes and reports itself initialized.
 * LoadedScenes, which the scene inject plugin walks, holds only the scenes this plugin loaded.
 * Dispose unloads those scenes and raises the disposed event only after their unload operations
 * are done.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Loads, additively, the scenes of the scenery of the exercise (its "SCENARIO" parameter, else the scenery of its
    /// configuration): those the bundle service lists for it, but the occlusion scene ("_oc"), which is the scene that
    /// holds the simulation itself. Initialized when all of them are loaded.
    /// </summary>
    public class ScenesLoaderPlugin : OrchestratorPlugin, IScenesLoaderPlugin
    {
        [Inject] private IExerciseConfigurationPlugin exerciseConfigurationPlugin;
        [Inject] private IGlobalSceneryService globalSceneryService;
        [Inject] private IBundleService bundleService;

        private readonly List<string> pendingScenes = new List<string>();

        public List<string> LoadedScenes { get; private set; } = new List<string>();

        public override void Initialize(IHUDMessage progressMessage)
        {
            string scenery = Scenery();
            if (string.IsNullOrEmpty(scenery))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_SCENARY_NAME_NOT_FOUND, "The exercise has no scenery");
                return;
            }

            string[] scenes = bundleService.GetLocalizatedScenes(scenery, globalSceneryService.LoadSceneFrom);
            pendingScenes.Clear();
            // The "_oc" test is done in lower case, so "Town_OC" is dropped too. Scenes that are
            // already loaded are skipped and never enter LoadedScenes, so Dispose doesn't unload
            // them.
            pendingScenes.AddRange(scenes.Select(SceneName).Where(scene => !scene.ToLowerInvariant().Contains("_oc") && !SceneManager.GetSceneByName(scene).isLoaded));
            // This checks the unfiltered list: a scenery whose scenes are all filtered out is not
            // an error, and it initializes at once below.
            if (scenes.Length == 0)
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_SCENES_ERROR, string.Format("No scenes for the scenery [{0}]", scenery));
                return;
            }
            if (pendingScenes.Count == 0)
            {
                PluginInitialized();
                return;
            }

            progressMessage.message = scenery;
            // Subscribing before starting the loads means no completion can be missed.
            globalSceneryService.OnSceneryLoaded += OnSceneryLoaded;
            // It iterates over a copy, so removals that OnSceneryLoaded makes from pendingScenes
            // can't break the enumeration.
            foreach (string scene in pendingScenes.ToList())
            {
                globalSceneryService.LoadSceneAdditive(scene);
            }
        }

        private string Scenery()
        {
            string scenery;
            // A present, non-empty SCENARIO parameter wins. Otherwise the configuration's Scenery
            // is used, or null when there is no configuration.
            if (ObjectUtil.IsNotNull(exerciseConfigurationPlugin.ExerciseParams) && exerciseConfigurationPlugin.ExerciseParams.TryGetValue("SCENARIO", out scenery) && !string.IsNullOrEmpty(scenery))
            {
                return scenery;
            }
            return ObjectUtil.IsNotNull(exerciseConfigurationPlugin.ExerciseConfiguration) ? exerciseConfigurationPlugin.ExerciseConfiguration.Scenery : null;
        }

        private static string SceneName(string scenePath)
        {
            // "Assets/Scenes/Town_01.unity" gives "Town_01". For a path with no '/', LastIndexOf
            // returns -1, so the Substring starts at 0 and keeps the whole string.
            string name = scenePath.Substring(scenePath.LastIndexOf('/') + 1);
            return name.EndsWith(".unity") ? name.Substring(0, name.Length - ".unity".Length) : name;
        }

        private void OnSceneryLoaded(string scene)
        {
            // Events for scenes this plugin isn't waiting on, or repeated events for a scene, are
            // ignored.
            if (!pendingScenes.Remove(scene))
            {
                return;
            }
            LoadedScenes.Add(scene);
            if (pendingScenes.Count == 0)
            {
                globalSceneryService.OnSceneryLoaded -= OnSceneryLoaded;
                PluginInitialized();
            }
        }

        // Disposed once its scenes are unloaded, which takes the player a frame.
        public override void Dispose()
        {
            globalSceneryService.OnSceneryLoaded -= OnSceneryLoaded;
            // UnloadSceneAsync returns null for a scene it can't unload, and those entries are
            // dropped.
            var unloading = LoadedScenes.Select(scene => SceneManager.UnloadSceneAsync(scene)).Where(ObjectUtil.IsNotNull).ToList();
            LoadedScenes.Clear();
            if (unloading.Count == 0)
            {
                base.Dispose();
                return;
            }
            // Each completion checks every operation, so base.Dispose runs only once the last
            // unload is done.
            unloading.ForEach(operation => operation.completed += done =>
            {
                if (unloading.All(unload => unload.isDone))
                {
                    base.Dispose();
                }
            });
        }
    }
}
