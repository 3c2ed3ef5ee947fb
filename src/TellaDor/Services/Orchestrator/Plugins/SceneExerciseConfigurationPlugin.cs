using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Exercise of a test scene: the configuration and parameters its TestExerciseConfigurationInstaller binds.
    /// They are also put in the context, where the scene services read them.
    /// </summary>
    public class SceneExerciseConfigurationPlugin : OrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject(Id = "testConfiguration")] private IExerciseConfiguration testConfiguration;
        [Inject(Id = "testParameters")] private Dictionary<string, string> testParameters;
        [Inject] private IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            ExerciseConfiguration = testConfiguration;
            ExerciseParams = testParameters;

            context.CurrentExerciseConfiguration = ExerciseConfiguration;
            context.ValidateParameters(ExerciseParams);

            PluginInitialized();
        }
    }
}
