using TellaDor.HUD;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Injects, with the scene's container, the objects of the scenes that the scenes loader plugin loaded: they are
    /// not under the scene context, which only injects its own scene.
    /// </summary>
    public class SceneInjectPlugin : OrchestratorPlugin, ISceneInjectPlugin
    {
        [Inject] private DiContainer container;
        [Inject] private IScenesLoaderPlugin scenesLoaderPlugin;

        public override void Initialize(IHUDMessage progressMessage)
        {
            foreach (string sceneName in scenesLoaderPlugin.LoadedScenes)
            {
                Scene scene = SceneManager.GetSceneByName(sceneName);
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    container.InjectGameObject(root);
                }
            }

            PluginInitialized();
        }
    }
}
