using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Exercise of the instructor post: asked to the simulator it follows, through the network. It is also put in
    /// the context, where the scene services read it, and its VEHICLE_TYPE as the followed simulator's vehicle
    /// (VEHICLE_TYPE_SIM, which the student's dashboard reads).
    /// </summary>
    public class NetExerciseConfigurationPlugin : OrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] private INetworkMessageService netMessageService;
        [Inject] private IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            progressMessage.message = "ws_generic_waitingforresponse";
            netMessageService.RequestExerciseConfiguration(OnExerciseDataReceived);
        }

        private void OnExerciseDataReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
        {
            if (ObjectUtil.IsNull(exerciseConfiguration))
            {
                PluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR, "No exercise configuration received from the simulator");
                return;
            }

            ExerciseConfiguration = exerciseConfiguration;
            ExerciseParams = exerciseParams;

            context.CurrentExerciseConfiguration = ExerciseConfiguration;
            context.ValidateParameters(ExerciseParams);
            context.SetVariableValue("VEHICLE_TYPE_SIM", ExerciseParams["VEHICLE_TYPE"]);

            PluginInitialized();
        }
    }
}
