using TellaDor.HUD;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// First step of the net initialization: a client (the instructor post) waits until it is connected to the
    /// simulator it follows; a host or a simulator without network goes on at once.
    /// </summary>
    public class NetInitializeFirstStepPlugin : OrchestratorPlugin, INetInitializeFirstStepPlugin
    {
        [Inject] private INetworkService netService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            if (netService.NetworkMode == NETWORK_MODE.CLIENT && !netService.IsConnected())
            {
                progressMessage.message = "ws_generic_waitingforresponse";
                netService.OnClientConnected += OnClientConnected;
                return;
            }

            PluginInitialized();
        }

        private void OnClientConnected(NetworkConnection conn)
        {
            netService.OnClientConnected -= OnClientConnected;
            PluginInitialized();
        }

        public override void Dispose()
        {
            netService.OnClientConnected -= OnClientConnected;
            base.Dispose();
        }
    }
}
