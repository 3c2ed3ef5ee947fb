/*
 * Requests exercise information through the interop service and sends the FSM to confirmation, to
 * configuration or to one of two error events. The reply handler decides the route: it marks
 * whether the exercise is a teaching plan, loads the training manager template for one, and fills
 * the context's exercise parameters. OnUpdate then finishes the work before the base class fires
 * the event. It builds the error popup, or, for a teaching plan, builds the configuration into the
 * screen data, and it copies the reply's infractions into the context.
 */
using System;
using TellaDor.HUD;
using TellaDor.Services;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Model;
using TellaDor.Services.Interop;
using TellaDor.Services.TrainingManager;
using Zenject;
using ModestTree;
using Ionic.Zip;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Configuration.Versions;
using TellaDor.Log;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class ExerciseInfoAction : InteropFsmStateAction
    {

        [Inject] private ITrainingManagerGlobalService TrainingManagerService;

        private readonly string logTag = typeof(ExerciseInfoAction).ToString();

        #region Properties

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfirmation;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfiguration;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventDownloadTMError;

        public FsmObject ExerciseMultivalueResponse;

        /// <summary>
        /// Reply payload kept by the handler so OnUpdate can read TMFilePath and Infractions.
        /// </summary>
        private ExerciseInfoResponse _exerciseInfoResponse;

        public FsmBool IsTeachingPlan;

        /// <summary>
        /// True when any parameter of the loaded template lists more than one value; it decides
        /// both the route and whether the screen data is published.
        /// </summary>
        private bool multivalueParams;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        private IInterOpResult lastInteropResult;

        private FreePracticeScreenData fpsd;

        /// <summary>
        /// A failed reply whose ReturnCode equals this value (502 by default) raises
        /// eventDownloadTMError instead of eventError.
        /// </summary>
        public int DownloadTMErrorCode = 502;

        private IExerciseTemplate template;

        #endregion

        #region Implemented Methods

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: ExerciseInfoAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.ExerciseInfoRequest();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Created after base.OnEnter has already sent the request; the handler never touches
            // it, and only OnUpdate fills it.
            fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
        }

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == eventError || nextEvent == eventDownloadTMError)
                {
                    var popup = ScriptableObject.CreateInstance<PopUpData>();
                    popup.title = "Error";
                    // Falls back to a fixed text when no reply was stored.
                    popup.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";
                    // The popup is written to the FSM variable that is looked up by the name of
                    // storeInteropResultsIn.
                    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                }
                else
                {
                    // Teaching plan only: builds the configuration from the template that the
                    // handler loaded.
                    if (IsTeachingPlan.Value)
                    {
                        try
                        {
                            IExerciseConfiguration fec = new ExerciseConfiguration(template);
                            fpsd.ExerciseConfiguration = fec;
                            if (multivalueParams)
                            {
                                // The screen data is published only in the multi-value case; when
                                // no parameter has several values, the handler has already filled
                                // the context.
                                ExerciseMultivalueResponse.Value = fpsd;
                            }
                        }
                        catch(Exception ex)
                        {
                            var popup = ScriptableObject.CreateInstance<PopUpData>();
                            popup.title = "Error";
                            popup.message = "Could not find TMFilePath: " + _exerciseInfoResponse.TMFilePath;
                            Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                            Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                            Debug.LogError(logTag + " Info: " + ex.Message);
                            // Switching nextEvent here makes base.OnUpdate fire the error event in
                            // this same update instead of the planned route.
                            nextEvent = eventError;
                        }
                    }
                    // Runs for every non-error route, including after the catch above, so
                    // infractions are copied even when building the configuration failed.
                    ContextService.ExerciseInfractions = _exerciseInfoResponse.Infractions;
                }
            }
            base.OnUpdate();
        }

        #endregion

        #region Private Methods

        private void HandleOnInteropResult(IInterOpResult result)
        {
            // Desde que se se produce la respuesta se deja de escuchar
            InteropService.OnInteropResult -= HandleOnInteropResult;
            lastInteropResult = result;
            // Throws if the reply is of another type.
            ExerciseInfoInteropResult interopResult = (ExerciseInfoInteropResult)result;

            if (result.Success)
            {
                Debug.Log(logTag + " Operation ExerciseInfoAction successfull");

                _exerciseInfoResponse = interopResult.PayLoad as ExerciseInfoResponse;
                // An ExerciseType of exactly "1" marks a teaching plan; any other value takes the
                // scheduled-values route.
                IsTeachingPlan.Value = _exerciseInfoResponse.ExerciseType.Equals("1");

                ContextService.SetVariableValue("ExerciseType", IsTeachingPlan.Value);

                if (IsTeachingPlan.Value == false)
                {
                    if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig))
                    {
                        FillScheduledValues(_exerciseInfoResponse.ExerciseConfig);

                        nextEvent = eventSendToConfirmation;
                    }
                    else
                    {
                        Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                        Debug.LogError(logTag + " Info: ExerciseConfig null");
                        nextEvent = eventError;
                    }
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig) && !ObjectUtil.IsNull(_exerciseInfoResponse.TMFilePath) &&
                        !_exerciseInfoResponse.TMFilePath.IsEmpty())
                    {
                        try
                        {
                            template = TrainingManagerService.LoadExercise(_exerciseInfoResponse.TMFilePath);
                            // Example: parameters with 1, 1 and 3 values give true; when every
                            // parameter has one value the result is false.
                            multivalueParams = template.Parameters.Any(param => param.values.Length > 1);

                            // && binds before ||, so confirmation is chosen when ScheduledExercise
                            // is "1" or when no parameter is multi-valued; otherwise the FSM goes
                            // to configuration.
                            if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ScheduledExercise) && _exerciseInfoResponse.ScheduledExercise.Equals("1") || !multivalueParams)
                            {
                                FillValuesFromTrainingManagerExercise(_exerciseInfoResponse.ExerciseConfig, template);
                                nextEvent = eventSendToConfirmation;
                            }
                            else
                            {
                                nextEvent = eventSendToConfiguration;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Overwrites the stored reply's message so the popup built in OnUpdate
                            // shows the exception text.
                            lastInteropResult.Message = ex.Message;
                            Debug.LogError(logTag + ex.Message);
                            nextEvent = eventError;
                        }
                    }
                    else
                    {
                        Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                        Debug.LogError(logTag + " Info: ExerciseConfig or TMFilePath null");
                        nextEvent = eventError;
                    }
                }
            }
            else
            {
                // Checked before the generic failure so that this code gets its own event.
                if (result.ReturnCode == DownloadTMErrorCode)
                {
                    Debug.LogError(string.Format("{0} Return code == DownloadTMErrorCode [ {1} ]", logTag, DownloadTMErrorCode));
                    Debug.LogError(logTag + " Raise " + eventDownloadTMError.Name);
                    nextEvent = eventDownloadTMError;
                    return;
                }

                Debug.LogError(logTag + " Operation ExerciseInfoAction fail");
                Debug.LogError(logTag + " Raise " + eventError.Name);
                nextEvent = eventError;
            }
        }

        #endregion
    }
}
