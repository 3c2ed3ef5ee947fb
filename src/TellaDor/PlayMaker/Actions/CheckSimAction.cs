/*
 * Runs a synchronous system validation through the injected fleet service and turns its three
 * answers (hardware ID, serial number and sim check) into FSM transitions.
 * ExecuteSimFleetOperation attaches one handler per answer before starting validation. Each
 * handler detaches itself, and on failure it fills a pop-up object and fires eventError. Each
 * success sets its own flag and calls TryValidate, which proceeds only once all three flags are
 * set. It then publishes a SimulatorInfo to the context service and the FSM and fires
 * eventContinue.
 */
using System;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions {
    
    [ActionCategory("JALTALOR SimFleet")]
    public class CheckSimAction : SimFleetFsmStateAction {

        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        public FsmObject storeSimulatorInfo;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        readonly string logTag = typeof(CheckSimAction).ToString();

        /// <summary>
        /// Each flag is set by its matching handler on success and read together by TryValidate.
        /// Nothing in this class sets them back to false.
        /// </summary>
        private bool hwidValidated;
        private bool serialnumberValidated;
        private bool checksimValidated;

        public override void ExecuteSimFleetOperation() {

            Debug.Log(logTag + " Executing SimFleet Operation: CheckSim");

            // Handlers are attached before validation starts, so answers raised while the
            // synchronous call runs still reach them.
            SimFleetService.OnHWIdResult += HandleHWIDResult;
            SimFleetService.OnSerialNumberResult += HandleSerialNumberResult;
            SimFleetService.OnCheckSimResult += HandleCheckSimResult;
            
            try {
                SimFleetService.SynchronousValidateSystem();
            } catch (Exception ex) {
                Debug.Log(logTag + " " + ex.Message);
                var resultInterop = ScriptableObject.CreateInstance<PopUpData>();
                resultInterop.title = string.Format("ERROR: {0}.{1}", 32, 5);
                resultInterop.message = ex.Message;
                // The pop-up is stored in the FSM variable whose name storeInteropResultsIn
                // carries, looked up on this FSM.
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = resultInterop;
                Fsm.Event(eventError);
            }
        }

        private void HandleHWIDResult(WSResult result) {
            // Detaching first makes each handler run at most once per subscription, whether it
            // succeeds or fails.
            SimFleetService.OnHWIdResult -= HandleHWIDResult;
            // On failure the flag stays false, so TryValidate cannot fire eventContinue for this
            // run.
            if (result.GetHasToInterrupt()) {
                Debug.LogError(logTag + " Operation HandleHWIDResult failed");
                Debug.Log(logTag + " Raise " + eventError.Name);
                var resultInterop = ScriptableObject.CreateInstance<PopUpData>();
                // The title joins the group code and the return code with a dot; for example,
                // group 3 and code 7 give "ERROR: 3.7".
                resultInterop.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                resultInterop.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = resultInterop;
                Fsm.Event(eventError);
                return;
            }
            hwidValidated = true;
            TryValidate();
        }

        private void HandleSerialNumberResult(WSResult result) {
            SimFleetService.OnSerialNumberResult -= HandleSerialNumberResult;
            if (result.GetHasToInterrupt()) {
                Debug.LogError(logTag + " Operation HandleSerialNumberResult failed");
                Debug.Log(logTag + " Raise " + eventError.Name);
                var resultInterop = ScriptableObject.CreateInstance<PopUpData>();
                resultInterop.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                resultInterop.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = resultInterop;
                Fsm.Event(eventError);
                return;
            }
            serialnumberValidated = true;
            TryValidate();
        }

        private void HandleCheckSimResult(WSResult result) {
            SimFleetService.OnCheckSimResult -= HandleCheckSimResult;
            // This answer is judged with IsError, while the other two handlers use
            // GetHasToInterrupt.
            if (result.IsError()) {
                Debug.LogError(logTag + " Operation HandleCheckSimResult failed");
                Debug.Log(logTag + " Raise " + eventError.Name);
                var resultInterop = ScriptableObject.CreateInstance<PopUpData>();
                resultInterop.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                resultInterop.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = resultInterop;
                Fsm.Event(eventError);
                return;
            }
            checksimValidated = true;
            TryValidate();
        }

        /// <summary>
        /// Called after each success. The order in which the answers arrive does not matter,
        /// because only the last success finds all three flags true.
        /// </summary>
        private void TryValidate() {
            if (hwidValidated && serialnumberValidated && checksimValidated) {
                // Copies the HWID, serial number and IP the service holds at this moment. The same
                // object goes both to the context service and to storeSimulatorInfo.
                var simInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
                simInfo.HWID = SimFleetService.HWID;
                simInfo.SerialNumber = SimFleetService.SerialNumber;
                simInfo.IP = SimFleetService.IP;
                ContextService.CurrentSimulatorInfo = simInfo;
                storeSimulatorInfo.Value = simInfo;
                Debug.Log(logTag + " Operation ValidateAction successfull");
                Debug.Log(logTag + " Raise " + eventError.Name);
                Fsm.Event(eventContinue);
            }
        }
    }
}
