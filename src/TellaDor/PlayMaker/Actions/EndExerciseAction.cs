/*
 * Sends the exercise result held in ExerciseResult to the interop service to end the exercise. The
 * handler unsubscribes, stores the reply in storedResult and chooses EventContinue or EventError.
 * OnUpdate then builds an error popup in storeInteropResultsIn if needed, before the base class
 * fires the event and finishes.
 */
using TellaDor.HUD;
using TellaDor.Pause;
using TellaDor.Services;
using TellaDor.Services.Interop;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class EndExerciseAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(EndExerciseAction).ToString();
        #region Properties

        [UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]

        public FsmObject storeInteropResultsIn;

        public FsmObject ExerciseResult;

        #endregion


        #region Implemented Methods

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == EventError)
                {
                    var popup = ScriptableObject.CreateInstance<PopUpData>();
                    // OK only when the result demands an interrupt; otherwise the popup offers
                    // retry or cancel.
                    popup.buttons = storedResult.HasToInterrupt ? (int) ButtonConfiguration.OK : (int) ButtonConfiguration.RETRYCANCEL;
                    popup.message = storedResult.Message;
                    popup.title = "Error";
                    storeInteropResultsIn.Value = popup;
                }
            }

            // Called last so the popup exists before the error event fires.
            base.OnUpdate();
        }

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: EndExerciseAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            // ExerciseResult.Value must be null or implement IExerciseResult; any other object
            // makes the cast throw before the request is sent.
            InteropService.EndExercise((IExerciseResult)ExerciseResult.Value);
        }

        private void HandleOnInteropResult(IInterOpResult result)
        {
            // Desde que se se produce la respuesta se deja de escuchar
            InteropService.OnInteropResult -= HandleOnInteropResult;

            storedResult = result;

            if (result.Success)
            {
                Debug.Log(logTag + " Operation EndExerciseAction successfull");
                Debug.Log(logTag + " Raise " + EventContinue.Name);
                nextEvent = EventContinue;
            }
            else
            {
                Debug.LogError(logTag + " Operation EndExerciseAction fail");
                Debug.LogError(logTag + " Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }

        #endregion
    }

}
