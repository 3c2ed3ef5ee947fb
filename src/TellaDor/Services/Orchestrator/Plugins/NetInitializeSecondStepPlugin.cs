using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Second step of the net initialization: the host spawns the net objects of the scene on its clients.
    /// </summary>
    public class NetInitializeSecondStepPlugin : OrchestratorPlugin, INetInitializeSecondStepPlugin
    {
        [Inject] private INetworkService netService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            if (netService.IsHost())
            {
                netService.SpawnSceneObjects();
            }

            PluginInitialized();
        }
    }
}
