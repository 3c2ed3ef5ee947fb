using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Third step of the net initialization: a client tells the host that it is ready, so that the host sends it
    /// the net objects of its scene.
    /// </summary>
    public class NetInitializeThirdStepPlugin : OrchestratorPlugin, INetInitializeThirdStepPlugin
    {
        [Inject] private INetworkService netService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            if (netService.IsClient())
            {
                netService.SetClientReady();
            }

            PluginInitialized();
        }
    }
}
