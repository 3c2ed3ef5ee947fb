using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Makes the Training Manager exercise being edited the exercise of the scene: the one the editor holds, else the
    /// file the context names ("TMFilePath"), else a new one. Its configuration and parameters go to the context.
    /// </summary>
    public class TMLoaderPlugin : OrchestratorPlugin, ITMLoaderPlugin
    {
        [Inject] private ITrainingManagerEditorGlobalService trainingManager;
        [Inject] private IContextService context;

        public override void Initialize(IHUDMessage progressMessage)
        {
            if (ObjectUtil.IsNull(trainingManager.Exercise))
            {
                string path = context.GetVariableValue<string>("TMFilePath");
                if (string.IsNullOrEmpty(path))
                {
                    trainingManager.CreateExerciseTemplate();
                }
                else
                {
                    trainingManager.LoadExerciseTemplate(path);
                }
            }

            ExerciseTemplate template = trainingManager.Exercise;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (Param param in template.Parameters)
            {
                parameters[param.key] = param.value;
            }

            context.CurrentExerciseConfiguration = new ExerciseConfiguration(template);
            context.ValidateParameters(parameters);

            PluginInitialized();
        }
    }
}
