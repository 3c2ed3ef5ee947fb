/*
 * On entry, logs, asks the injected output service to send the platform to its initial position
 * and stop rumbling, then finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.Services;
using Zenject;

public class PlatformToInitialPositionAction: FsmStateAction
{
    [Inject] IOutputService outputService;

    public override void OnEnter ()
    {
        base.OnEnter();
        Execute();
    }

    private void Execute()
    {
        Debug.Log("Executing PlatformToInitialPositionAction");

        outputService.PlatformToInitialPosition();
        outputService.StopRumbling();

        Finish();
    }
}
