/*
 * On entering the state, asks the injected orchestrator to end the exercise and then finishes.
 * This happens only when the orchestrator exists and reports that it is ready.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Logger;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("Statistics")]
    [Tooltip("Set true FsmBool when a Collision occurs")]
    public class OnExerciseEnd : FsmStateAction {

        private IOrchestrator orchestrator;

        #region Inject

        [Inject]
        public void PostInject(IOrchestrator orchestrator) {
            this.orchestrator = orchestrator;
        }

        #endregion


        public override void OnEnter() {

            // With no orchestrator, or one not yet ready, the action neither finishes nor retries,
            // since it has no OnUpdate.
            if (ObjectUtil.IsNotNull(orchestrator) && orchestrator.OrchestratorReady) {
                orchestrator.InvokeEndExercise();
                Finish();
            }
        }
    }
}
