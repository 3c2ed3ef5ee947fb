using TellaDor.HUD;
using TellaDor.Services;
using Zenject;

/// <summary>
/// A simulator's button of the instructor post's session list (HCOM_SimulatorSessions): its student's name; its click
/// sets the simulator's address as the one to join, then sends its event (SelectSimulator) to the product's FSM.
/// </summary>
public class HButtonSimulatorSessionAction : HFsmEventButton
{
    [Inject]
    private INetworkService _networkService;

    private SimulatorNetSession session;

    protected override void SendData(PlayMakerFSM playMakerFsm)
    {
        // Works only after ApplyData has set the session; the FSM event is sent after this call.
        _networkService.SetSimulationAddress(session.Address, session.Port);
    }

    public override void ApplyData(object data)
    {
        // The data must be a SimulatorNetSession, or this cast throws.
        session = (SimulatorNetSession)data;
        ButtonTitle.text = session.Student.Name;
    }
}
