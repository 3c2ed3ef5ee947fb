/*
 * Holds four fixed plugin sequences, and each getter builds a new list on every read, so a caller
 * can change what it gets without affecting later reads. The entries are plugin interfaces, not
 * classes. Their order follows the dependencies in the plugins: the scenes loader reads the
 * exercise configuration plugin's parameters, scene injection walks the scenes loader's
 * LoadedScenes, and the services loader uses the exercise configuration.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Order in which the scene orchestrator initializes its plugins, per mode (a product may set its own for the
    /// simulation and the replay: IProductModel.ScenePluginInitializationOrder / ReplayPluginsInitializationOrder).
    /// </summary>
    public static class OrchestratorPluginsConfigurations
    {
        public static List<Type> SimulationConfiguration
        {
            get
            {
                // In simulation the client first waits for its connection. Step two spawns net
                // objects after the services have created them, and step three readies a client
                // only after the exercise is instantiated.
                return new List<Type>()
                {
                    typeof( INetInitializeFirstStepPlugin ),
                    typeof( IExerciseConfigurationPlugin ),
                    typeof( IScenesLoaderPlugin ),
                    typeof( ISceneInjectPlugin ),
                    typeof( IServicesLoaderPlugin ),
                    typeof( INetInitializeSecondStepPlugin ),
                    typeof( IExerciseInstantiatorPlugin ),
                    typeof( INetInitializeThirdStepPlugin )
                };
            }
        }

        public static List<Type> ReplayConfiguration
        {
            get
            {
                // Replay and training manager stop after the services: they have no net steps and
                // instantiate no exercise prefab.
                return new List<Type>()
                {
                    typeof( IExerciseConfigurationPlugin ),
                    typeof( IScenesLoaderPlugin ),
                    typeof( ISceneInjectPlugin ),
                    typeof( IServicesLoaderPlugin )
                };
            }
        }

        public static List<Type> TrainingManagerConfiguration
        {
            get
            {
                return new List<Type>()
                {
                    typeof( ITMLoaderPlugin ),
                    typeof( IExerciseConfigurationPlugin ),
                    typeof( IScenesLoaderPlugin ),
                    typeof( ISceneInjectPlugin ),
                    typeof( IServicesLoaderPlugin )
                };
            }
        }

        public static List<Type> DebugConfiguration
        {
            get
            {
                // Debug has no net steps and no scenes loader step, but it still instantiates the
                // exercise.
                return new List<Type>()
                {
                    typeof( IExerciseConfigurationPlugin ),
                    typeof( ISceneInjectPlugin ),
                    typeof( IServicesLoaderPlugin ),
                    typeof( IExerciseInstantiatorPlugin )
                };
            }
        }
    }
}
