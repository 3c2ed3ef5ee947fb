/*
 * Produces login screen data without any interop request. ExecuteInteropOperation, called from the
 * base OnEnter after its reset, wraps the first product exercise's template in a configuration. It
 * stores the screen data in LoginResponse and sets SuccessEvent, which the base OnUpdate fires on
 * the first update.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class EditorLoginAction : InteropFsmStateAction
    {
        private readonly string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(EditorLoginAction).ToString());

        #region Properties
        public FsmEvent SuccessEvent;
        public FsmObject LoginResponse;
        #endregion

        #region Implemented Methods

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: LoginAction");
            FreePracticeScreenData fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            // Precondition: ProductExercises has at least one entry, and its first id is a key of
            // ExerciseTemplatesDB.
            IExerciseConfiguration fec = new ExerciseConfiguration(Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]]);
            fpsd.ExerciseConfiguration = fec;
            LoginResponse.Value = fpsd;
            nextEvent = SuccessEvent;
        }
        #endregion

        #region Private Methods
        #endregion

    }

}
