/*
 * Loads from Resources the exercise prefab that the product model names, instantiates it through
 * the DI container so that its components get injected, and keeps the instance so that Dispose can
 * destroy it. When the name is empty or the prefab can't be loaded, Initialize reports a plugin
 * error and returns without calling PluginInitialized.
 */
using System;
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Instantiates in the scene, injected, the exercise prefab of the product (the FSM that runs the exercise),
    /// and destroys it with the scene.
    /// </summary>
    public class ExerciseInstantiatorPlugin : OrchestratorPlugin, IExerciseInstantiatorPlugin
    {
        [Inject] private DiContainer container;
        [Inject] private IConfiguration configuration;

        private GameObject exercise;

        public override void Initialize(IHUDMessage progressMessage)
        {
            string prefabName = ExercisePrefabName();
            if (string.IsNullOrEmpty(prefabName))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_EXERCISE_FSM_NAME_ISNULL, "The product names no exercise prefab");
                return;
            }

            // Resources.Load gives null when no GameObject is found at that path under a Resources
            // folder.
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (ObjectUtil.IsNull(prefab))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_EXERCISE_TEMPLATE_ISNULL, string.Format("Exercise prefab [{0}] not found", prefabName));
                return;
            }

            exercise = container.InstantiatePrefab(prefab);
            PluginInitialized();
        }

        private string ExercisePrefabName()
        {
            try
            {
                // Any exception thrown while reading the product model is turned into null, so it
                // ends in the same error as an empty name.
                return configuration.ProductModel.FreeExercisePrefabName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void Dispose()
        {
            if (ObjectUtil.IsNotNull(exercise))
            {
                // Object.Destroy defers destruction to the end of the frame. The field is cleared
                // so that a second Dispose skips it.
                Object.Destroy(exercise);
                exercise = null;
            }
            // The base Dispose raises OnPluginDisposed.
            base.Dispose();
        }
    }
}
