/*
 * On entering the state, runs the session batch through the static helper and finishes within the
 * same call.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR SimFleet")]
    public class SessionBatchAction : FsmStateAction {

        public override void OnEnter() {
            base.OnEnter();
            SMKsessionBatch.RunSessionBatch();
            Finish();
        }
    }
}
