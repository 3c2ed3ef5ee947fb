/*
 * Answers UDP scenario queries during a scene. On injection it subscribes to the orchestrator's
 * scene start and end, and while the scene is active it replies to any message containing
 * SCENARIO. The reply goes to the sender's address with the exercise's SCENARIO parameter.
 */
using TellaDor.Services;
using Zenject;

public class UDPListener : IInitializeInScene, IFinalizeInScene
{
    private INetworkService netService;
    private IContextService context;

    [Inject]
    private void InitListener(IOrchestrator orchestrator, INetworkService netService, IContextService context)
    {
        this.netService = netService;
        this.context = context;

        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        this.netService.OnUdpMessageReceived += OnReceived;
    }

    public void FinalizeInScene()
    {
        this.netService.OnUdpMessageReceived -= OnReceived;
    }

    private void OnReceived(string msg, string ip)
    {
        // The match is a case-sensitive substring test.
        if (msg.Contains("SCENARIO"))
        {
            this.netService.SendUdpMessage(context.OriginalExerciseParameteres["SCENARIO"], ip);
        }
    }
}
