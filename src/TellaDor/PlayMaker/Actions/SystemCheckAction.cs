/*
 * On entering the state, runs a system check synchronously and then either finishes or reports an
 * installation error. The check is built from the injected configuration and error resolver. A
 * return code above 1 fills a pop-up in the FSM variable named by storeInteropResultsIn and fires
 * eventError without finishing. Codes 0 and 1 end with a timing log and Finish.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR SystemCheck")]
    public class SystemCheckAction : FsmStateAction {
        
        readonly string logTag = typeof(SystemCheckAction).ToString();

        private IConfiguration configuration;

        [Inject] private TellaDor.Exceptions.ErrorResolver errorresolver;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        #region Inject

        [Inject]
        public void PostInject(IConfiguration configuration) {
            this.configuration = configuration;
        }

        #endregion

        public override void OnEnter() {
            base.OnEnter();
            ExecuteSystemCheckOperation();
        }

        private void ExecuteSystemCheckOperation() {

            // Time.time stays fixed within a frame, so a check that completes inside one frame
            // logs a duration of 0 seconds.
            float initChrono = Time.time;
            Debug.Log(logTag + " >>>>>>>>>Starts systemCheck<<<<<<<<<");

            var systemCheck = new SystemCheckWS(configuration,errorresolver);
            var result = systemCheck.SynchronousExecution();

            // For example, code 0 logs success, code 1 logs an error but still finishes, and code
            // 2 or higher is treated as a wrong installation.
            if (result.GetReturnCode() > 0) {
                Debug.LogError(
                    $"{logTag} SystemCheck.result: {result.GetReturnCode()} , SystemCheck.message {result.GetErrorMessage()} ERROR de systemCheck");

                if (result.GetReturnCode() > 1) {
                    Debug.LogError(logTag + " SystemCheck: Wrong installation");
                    var resultInterop = ScriptableObject.CreateInstance<PopUpData>();
                    // The title puts the result message before the code; for example, message "X"
                    // with code 3 gives "ERROR: X.3".
                    resultInterop.title = "ERROR: " + result.GetResultMessage() + "." + result.GetReturnCode();
                    resultInterop.message = result.GetResultMessage();
                    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = resultInterop;
                    // The pop-up is stored even when eventError is unassigned, and the early
                    // return skips Finish in either case.
                    if (ObjectUtil.IsNotNull(eventError)) {
                        Fsm.Event(eventError);
                    }
                    return;
                }
            } else {
                Debug.Log(logTag + " Operation ValidateAction successfull");
            }
            Debug.Log($"{logTag} >>>>>>>>>Ends systemCheck (the process took {Time.time - initChrono} seconds");

            Finish();
        }
    }
}
