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
        [Inject] private ICoroutineService coroutineService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            if (netService.IsHost())
            {
                // On the next frame, once the net objects that the scene's services made in this one (the user
                // vehicle's) have started: a net behaviour sets its sync up in Start, and the authority that the spawn
                // gives it starts its sending at once.
                coroutineService.CallDelayed(0f, netService.SpawnSceneObjects);
            }

            PluginInitialized();
        }
    }
}
