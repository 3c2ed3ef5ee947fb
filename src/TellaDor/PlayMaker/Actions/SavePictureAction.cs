/*
 * Sends the user photo through the interop service. A successful result fires eventContinue. A
 * failed result stores popup data in the FSM variable named by storeInteropResultsIn and fires
 * eventError. Unlike the login and logout actions, it fires the events directly from the result
 * handler instead of setting nextEvent.
 */
using TellaDor.Services.Interop;
using TellaDor.Container;
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using TellaDor.Utils;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class SavePictureAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(SavePictureAction).ToString();

        
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;
        

        public override void ExecuteInteropOperation()

        {
            Debug.Log(logTag + " Executing Interop Operation: SavePictureAction");
            // The handler is subscribed before the send, so a result raised during the call still
            // arrives.
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.SendUserPhoto(null);
        }


        void HandleOnInteropResult(IInterOpResult result)
        {
            // Unsubscribing first limits each send to one handled result.
            InteropService.OnInteropResult -= HandleOnInteropResult;
            if (result.Success)
            {
                Debug.Log(logTag + " Operation SavePictureAction successfull");
                Debug.Log(logTag + " Raise " + eventContinue.Name);
                Fsm.Event(eventContinue);
            }
            else
            {
                Debug.LogError(logTag + " Operation SavePictureAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);
                // The popup goes to this FSM's variable with the name of storeInteropResultsIn, so
                // that variable must exist in the FSM.
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = result.ToPopupData();
                Fsm.Event(eventError);
            }
        }
    }
}
