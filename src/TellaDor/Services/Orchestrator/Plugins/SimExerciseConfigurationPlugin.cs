/*
 * Takes the exercise configuration and its original parameters from the context when the
 * orchestrator initializes the plugin, and reports a configuration error instead of initialization
 * when the context holds no configuration.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Exercise of the simulation: the one the context holds (chosen in the menus), with its parameters.
    /// </summary>
    public class SimExerciseConfigurationPlugin : OrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] private IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            ExerciseConfiguration = context.CurrentExerciseConfiguration;
            // The parameters are kept as the context holds them; only the configuration is
            // checked.
            ExerciseParams = context.OriginalExerciseParameteres;

            if (ObjectUtil.IsNull(ExerciseConfiguration))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR, "No exercise configuration in the context");
                // Returns before PluginInitialized, so a missing configuration reports only the
                // error.
                return;
            }

            PluginInitialized();
        }
    }
}
