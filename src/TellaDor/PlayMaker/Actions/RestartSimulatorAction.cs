/*
 * Runs SMKsessionBatch.RunFinalBatch when the state is entered and finishes right after the call
 * returns.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK SimFleet")]
    public class RestartSimulatorAction : FsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();

            SMKsessionBatch.RunFinalBatch();

            Finish();
        }
    }
}
