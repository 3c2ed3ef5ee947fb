/*
 * On entering its state, tells the injected global orchestrator to go to simulation, then finishes
 * in the same frame.
 */
using HutongGames.PlayMaker;
using TellaDor.Logging;
using TellaDor.Services;
using Zenject;

[ActionCategory("JALTALOR Orchestrator")]
public class OrchestratorOnSimulationAction : FsmStateAction
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;

    public override void OnEnter()
    {
        base.OnEnter();

        globalOrchestrator.OnGoToSimulation();
        Finish();
    }
}
