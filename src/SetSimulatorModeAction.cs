/*
 * Writes the inspector-selected modeSelected into the injected simulator modes service and
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;
using TellaDor.SimulatorModes;
using Zenject;

[ActionCategory("JALTALOR Configuration")]
public class SetSimulatorModeAction: FsmStateAction
{
    [Inject]
    private ISimulatorModes simMode;

    public Mode        modeSelected;

    public override void OnEnter()
    {
        base.OnEnter();

        simMode.Mode = modeSelected;

        Finish();
    }
}
