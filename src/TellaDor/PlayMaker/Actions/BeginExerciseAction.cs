/*
 * Asks the interop service to begin an exercise and routes the FSM on the reply.
 * ExecuteInteropOperation subscribes to OnInteropResult and calls BeginExercise. The handler
 * unsubscribes, keeps the reply in storedResult and picks EventContinue or EventError. On the next
 * update, OnUpdate fills a popup for the error case before the base class fires the chosen event
 * and finishes the action.
 */
using TellaDor.HUD;
using TellaDor.Pause;
using TellaDor.Services;
using TellaDor.Services.Interop;
using System;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class BeginExerciseAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(BeginExerciseAction).ToString();
        #region Properties

        [UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject StoreInteropResultsIn;

        #endregion


        #region Implemented Methods

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == EventError)
                {
                    var popUp = ScriptableObject.CreateInstance<PopUpData>();
                    // A result that must interrupt offers only OK; any other failure offers retry
                    // or cancel.
                    popUp.buttons = storedResult.HasToInterrupt ? (int) ButtonConfiguration.OK : (int) ButtonConfiguration.RETRYCANCEL;
                    popUp.message = storedResult.Message;
                    popUp.title = "Error";
                    StoreInteropResultsIn.Value = popUp;
                }
            }

            // Called last so the popup variable is already set when the base class fires
            // EventError.
            base.OnUpdate();
        }

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: BeginExerciseAction");
            // Subscribing before the call lets a reply raised during BeginExercise still reach the
            // handler.
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.BeginExercise();
        }

        #endregion

        #region Private Methods

        private void HandleOnInteropResult(IInterOpResult result)
        {
            // Desde que se se produce la respuesta se deja de escuchar
            InteropService.OnInteropResult -= HandleOnInteropResult;

            storedResult = result;

            if (result.Success)
            {
                Debug.Log(logTag + "Operation BeginExerciseAction successfull");
                Debug.Log(logTag + " Raise " + EventContinue.Name);
                // Records the local start time as text in yyyy-MM-dd HH:mm:ss form, on a 24-hour
                // clock, before the continue event is chosen.
                ContextService.SetVariableValue("SessionBeginTime", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                nextEvent = EventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation BeginExerciseAction fail");
                Debug.LogError(logTag + " Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }
        #endregion
    }

}
