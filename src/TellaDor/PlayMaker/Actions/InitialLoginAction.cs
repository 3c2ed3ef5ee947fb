/*
 * Runs the initial login through the interop service and routes the FSM from the reply to login,
 * logout, main menu, confirmation or error. The handler tests the return code first. On success it
 * copies the student profile and session id into the context and fills the screen data with the
 * exercise lists; when a scheduled exercise comes with a configuration, it loads those values and
 * goes to confirmation. OnUpdate then either builds an error popup or stores the screen data, with
 * a configuration from the first product exercise, in LoginResponse before the base class fires
 * the chosen event.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class InitialLoginAction : InteropFsmStateAction
    {
        private readonly string logTag = typeof(InitialLoginAction).ToString();

        #region Properties

        [UIHint(UIHint.Variable)]
        public FsmInt responseResult;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToLogin;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToMainMenu;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfirmation;
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        /// <summary>
        /// A reply with this return code (106 by default) raises eventSendToLogin, whatever its
        /// Success flag.
        /// </summary>
        public int AskForLoginCode = 106;

        /// <summary>
        /// A reply with this return code (77 by default) raises eventSendToLogout; it is tested
        /// after AskForLoginCode and before Success.
        /// </summary>
        public int ErrorLogoutCode = 77;

        [UIHint(UIHint.Variable)]
        public FsmEvent eventSendToLogout;

        public FsmObject LoginResponse;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        public FsmString loginResultMessage;

        private IInterOpResult lastInteropResult;

        private FreePracticeScreenData fpsd;

        #endregion

        #region Implemented Methods

        public override void ExecuteInteropOperation()
        {
            Debug.Log(logTag + " Executing Interop Operation: InitialLoginAction");
            InteropService.OnInteropResult += HandleOnInteropResult;
            // The context flag is reset to "0" before each login request.
            ContextService.SetVariableValue("ConfirmedRegistration", "0");
            InteropService.InitialLogin();
        }

        public override void OnEnter()
        {
            // Created before base.OnEnter sends the request, so the screen data exists even if the
            // reply is handled during that call.
            fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if (nextEvent != null && !nextEventFired)
            {
                if (nextEvent == eventError)
                {
                    var popup = ScriptableObject.CreateInstance<PopUpData>();
                    popup.title = "Error";
                    popup.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";
                    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                }
                else
                {
                    // Every non-error route, login and logout included, stores screen data with a
                    // configuration of the first product exercise's template; ProductExercises
                    // must not be empty.
                    IExerciseConfiguration fec =
                        new ExerciseConfiguration(
                            Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]]);
                    fpsd.ExerciseConfiguration = fec;
                    LoginResponse.Value = fpsd;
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
            // Throws if the reply is not an InitialLoginInteropResult.
            InitialLoginInteropResult interopResult = (InitialLoginInteropResult)result;
            // The message is kept for every reply, success or not.
            loginResultMessage.Value = result.Message;
            if (result.ReturnCode == AskForLoginCode)
            {
                Debug.Log(string.Format("{0} Return code == AskForLoginCode [{1}]", logTag, AskForLoginCode));
                Debug.Log(logTag + " Raise " + eventSendToLogin.Name);
                nextEvent = eventSendToLogin;
            }
            else
            {
                if (result.ReturnCode == ErrorLogoutCode)
                {
                    Debug.LogError(string.Format("{0} Return code == ErrorLogoutCode [{1}]", logTag, ErrorLogoutCode));
                    Debug.LogError(logTag + " Raise " + eventSendToLogout.Name);
                    nextEvent = eventSendToLogout;
                }
                else
                {
                    if (result.Success)
                    {
                        Debug.Log(logTag + " Operation InitialLoginAction successfull");
                        LoginResponse loginResponse = interopResult.PayLoad as LoginResponse;

                        // With neither a free exercise nor a scheduled configuration, profile and
                        // session are not stored: ProgrammedExercise is cleared and the FSM goes
                        // to the main menu.
                        if (loginResponse.freeExercise != null || loginResponse.scheduledExercise?.ExerciseConfig != null)
                        {
                            if (ObjectUtil.IsNotNull(loginResponse.StudentProfile))
                            {
	                            BaseStudent.CloneStudent(ContextService.CurrentStudent, loginResponse.StudentProfile);
                            }
                            if (ObjectUtil.IsNotNull(loginResponse.SessionID))
                            {
                                ContextService.SetVariableValue("SessionID", loginResponse.SessionID);
                            }
                            fpsd.Exercises = loginResponse.exercises;
                            fpsd.FreeExercise = loginResponse.freeExercise;
                            // A scheduled configuration wins over a free exercise: its values go
                            // to the context and the FSM goes to confirmation.
                            if (loginResponse.scheduledExercise?.ExerciseConfig != null)
                            {
                                FillScheduledValues(loginResponse.scheduledExercise.ExerciseConfig);
                                // ProgrammedExercise is true only when the scheduled configuration
                                // carries its own SessionID.
                                if (ObjectUtil.IsNotNull(loginResponse.scheduledExercise.ExerciseConfig.SessionID))
                                {
                                    ContextService.SetVariableValue("ProgrammedExercise", true);
                                }
                                else
                                {
                                    ContextService.SetVariableValue("ProgrammedExercise", false);
                                }
                                nextEvent = eventSendToConfirmation;
                            }
                            else
                            {
                                ContextService.SetVariableValue("ProgrammedExercise", false);
                                nextEvent = eventSendToMainMenu;
                            }
                        }
                        else
                        {
                            ContextService.SetVariableValue("ProgrammedExercise", false);
                            nextEvent = eventSendToMainMenu;
                        }
                    }
                    else
                    {
                        Debug.LogError(logTag + " Operation InitialLoginAction fail");
                        Debug.LogError(logTag + " Raise " + eventError.Name);
                        nextEvent = eventError;
                    }
                }
            }
        }

        #endregion
    }

}
