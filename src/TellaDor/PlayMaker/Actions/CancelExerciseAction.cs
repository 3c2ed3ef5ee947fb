/*
 * Ends the exercise through the interop service without sending a result, then continues the FSM.
 * Whatever reply arrives, the handler sets EventContinue, and the base class fires it on its next
 * update.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class CancelExerciseAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(EndExerciseAction).ToString();

        #region Properties

        [UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;
        public FsmObject ExerciseResult;

        #endregion


        #region Implemented Methods

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: EndExerciseAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            // The field is cleared here, so EndExercise always receives a null result.
            ExerciseResult = null;
            InteropService.EndExercise((IExerciseResult)ExerciseResult);
        }

        private void HandleOnInteropResult(IInterOpResult result)
        {
            nextEvent = EventContinue;

        }

        #endregion
    }

}
