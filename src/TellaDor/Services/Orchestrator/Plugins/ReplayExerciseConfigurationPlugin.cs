using System.Collections.Generic;
using System.IO;
using TellaDor.HUD;
using TellaDor.Services.Replay;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Exercise of a replay: read from the replay file the context names ("ReplayFilePath"), which stays open for
    /// the replay service to read its objects. It is also put in the context, where the scene services read it.
    /// </summary>
    public class ReplayExerciseConfigurationPlugin : OrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] private ReplayFileManager replayFileManager;
        [Inject] private IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            string path = context.GetVariableValue<string>("ReplayFilePath");
            if (string.IsNullOrEmpty(path) || !ReplayFileManager.Exists(path))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_REPLAY_FILENOTFOUND, string.Format("Replay file [{0}] not found", path));
                return;
            }

            ReplayExercise exercise = default(ReplayExercise);
            bool opened = false;
            try
            {
                opened = replayFileManager.ReadExerciseConfigurationAndKeepOpen(path, out exercise);
            }
            catch (IOException)
            {
                // The file ends before its exercise (it is empty, or not a replay): it can't be opened either
                replayFileManager.CloseFile();
            }
            if (!opened)
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_REPLAY_CANTOPENFILE, string.Format("Can't open replay file [{0}]", path));
                return;
            }

            ExerciseConfiguration = exercise.exerciseConfiguration;
            ExerciseParams = exercise.ExerciseParams;

            context.CurrentExerciseConfiguration = ExerciseConfiguration;
            context.ValidateParameters(ExerciseParams);

            PluginInitialized();
        }
    }
}
