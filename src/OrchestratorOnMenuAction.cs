/*
 * On entering its state, tells the injected global orchestrator that the flow is back from
 * simulation, then finishes in the same frame.
 */
using HutongGames.PlayMaker;
using TellaDor.Logging;
using TellaDor.Services;
using Zenject;

[ActionCategory("JALTALOR Orchestrator")]
public class OrchestratorOnMenuAction : FsmStateAction
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;

    public override void OnEnter()
    {
        base.OnEnter();

        globalOrchestrator.OnBackFromSimulation();
        Finish();
    }
}
