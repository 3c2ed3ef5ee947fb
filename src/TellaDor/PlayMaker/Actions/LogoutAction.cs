/*
 * Requests an interop logout and sets nextEvent to eventContinue on success or to eventError on
 * failure. On failure, it also builds error popup data and stores it in the FSM object variable
 * named by storeInteropResultsIn. The handler is subscribed before Logout and removes itself on
 * the first result.
 */
using System.Net.NetworkInformation;
using HutongGames.PlayMaker;

using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine.Assertions;
using UnityEngine;

using TellaDor.Services.Interop;
using VehicleDynamics;

using TellaDor.Utils;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class LogoutAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(LogoutAction).ToString();

        
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;


        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: LogoutAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.Logout();
        }
        
        void HandleOnInteropResult(IInterOpResult result)
        {
            // Unsubscribing first limits each logout request to one handled result.
            InteropService.OnInteropResult -= HandleOnInteropResult;
            if (result.Success)
            {
                Debug.Log(logTag + " Operation LogoutAction successfull");
                Debug.Log(logTag + " Raise " + eventContinue.Name);
                nextEvent = eventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation LogoutAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);

                PopUpData po = ScriptableObject.CreateInstance<PopUpData>();
                // No buttons are shown when the error must interrupt; otherwise one button is
                // shown.
                po.buttons = result.HasToInterrupt?0:1;
                po.message = result.Message;
                po.title = "Error";

                // The popup is written to this FSM's variable looked up by the name of
                // storeInteropResultsIn, so that name must exist among the FSM's variables.
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = po;
                nextEvent = eventError;
            }
        }
    }
}
