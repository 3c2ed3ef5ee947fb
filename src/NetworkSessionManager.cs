/*
 * Turns session-ending network messages into Zenject signals, depending on the simulator mode. In
 * simulation mode it registers relays for three message types and handlers that fire the
 * PI-leaving or PI-closed signal. In instructor mode it fires the sim-closing signal when
 * SIM_CLOSE_SESSION arrives, and it sends ST_RESTART_SCN when the scene is finalized. The
 * injection method subscribes it to the orchestrator, which then calls InitializeInScene and
 * FinalizeInScene.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using Zenject;

//PI LEAVES FROM SCN
public class SimClosingNetSessionSignal : Signal<SimClosingNetSessionSignal> { }
//SIM CLLOSES BECAUSE OF PI
public class PILeavingNetSessionSignal : Signal<PILeavingNetSessionSignal> { }
//SIM CLLOSES BECAUSE PI DOESN'T ANSWER (CRASH OR NET ISSUES)
public class PIClosedNetSessionSignal : Signal<PIClosedNetSessionSignal> { }

public class NetworkSessionManager : IInitializeInScene, IFinalizeInScene {
    private ISimulatorModes simModes;
    private INetworkMessageService netMessageService;

    private readonly SimClosingNetSessionSignal simClosingSingal;
    private readonly PILeavingNetSessionSignal piLeavingSingal;
    private readonly PIClosedNetSessionSignal piClosedClosedSingal;

    /// <summary>
    /// Signals arrive through the constructor; the services arrive later through Inject.
    /// </summary>
    public NetworkSessionManager(SimClosingNetSessionSignal simClosingSingal,
        PILeavingNetSessionSignal piLeavingSingal,
        PIClosedNetSessionSignal piClosedClosedSingal) {
        this.simClosingSingal = simClosingSingal;
        this.piLeavingSingal = piLeavingSingal;
        this.piClosedClosedSingal = piClosedClosedSingal;
    }

    [Inject]
    private void Inject(ISimulatorModes simModes, IOrchestrator orchestrator, INetworkMessageService netMessageService) {
        this.simModes = simModes;
        this.netMessageService = netMessageService;
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator) {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene() {
        // The two mode checks are separate: if both report true, both setups run, and if neither
        // does, nothing is registered.
        if (simModes.IsInstructorMode()) {
            InitClientMode();
        }

        if (simModes.IsSimulationMode()) {
            InitHostMode();
        }
    }

    public void FinalizeInScene() {
        if (simModes.IsInstructorMode()) {
            // Only the instructor side sends this, as its scene is finalized.
            netMessageService.ClientSendMessageToServer(NetMessageType.ST_RESTART_SCN);
        }
    }

    #region HOST

    private void InitHostMode() {
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION);
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_CLOSED);
        // SIM_CLOSE_SESSION is relayed here but gets no handler in this mode; only instructor mode
        // handles it.
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION);

        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION, OnPILeaving);
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_CLOSED, OnPIClosed);
    }

    private void OnPILeaving(BaseNetMessage message) {
        piLeavingSingal.Fire();
    }

    private void OnPIClosed(BaseNetMessage message) {
        piClosedClosedSingal.Fire();
    }


    #endregion

    #region PI

    private void InitClientMode() {
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION, OnSimClosing);
    }

    private void OnSimClosing(BaseNetMessage message) {
        simClosingSingal.Fire();
    }

    #endregion
}
