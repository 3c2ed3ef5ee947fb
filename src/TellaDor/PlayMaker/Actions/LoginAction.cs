/*
 * Performs an interop login, copies the student profile and session id into context, and picks the
 * next FSM event from the login code. ExecuteInteropOperation creates the screen data and
 * subscribes the handler before calling Login. The handler removes itself, stores the result,
 * fills the exercise lists and sets nextEvent. While nextEvent is set and not yet fired, OnUpdate
 * fills LoginError or LoginResponse, then defers to the base OnUpdate.
 */
using UnityEngine;
using TellaDor.Linq;
using HutongGames.PlayMaker;

using TellaDor.Container;
using TellaDor.Configuration;
using TellaDor.Services;

using TellaDor.Services.Interop;
using TellaDor.HUD;
using TellaDor.Services.TrainingManager;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Interop")]
    public class LoginAction:InteropFsmStateAction
    {
        private readonly string logTag = typeof(LoginAction).ToString();

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmInt loginResultCode;
        public FsmString loginGroupErrorCode;
        public FsmString loginErrorCode;
        public FsmString loginResultMessage;
        public FsmEvent SuccessEvent;
        public FsmEvent LoginErrorEvent;
        public FsmEvent ScheduledEvent;
        public FsmObject LoginResponse;
        public FsmObject LoginError;


        /// <summary>
        /// _template is set only in the branch that chose an event for a login that had exercises.
        /// OnUpdate reads it to build the exercise configuration.
        /// </summary>
        private ExerciseTemplate _template;
        FreePracticeScreenData fpsd;
        
        public override void ExecuteInteropOperation()
        {

            Debug.Log(logTag + " Executing Interop Operation: LoginAction");
            // The screen data is created before Login is requested, so the handler can write the
            // exercises into it.
            fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            // Subscribing before Login means even a result raised synchronously inside Login
            // reaches the handler.
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.Login();
        }

        public override void OnUpdate()
        {
            // This block runs on each frame after the handler has chosen an event and until
            // nextEventFired is set.
            if ((this.nextEvent != null) && !nextEventFired)
            {
                if (storedResult.ReturnCode != 0)
                {
                    loginGroupErrorCode.Value = storedResult.ErrorGroup.ToString();
                    loginErrorCode.Value = storedResult.ErrorCode.ToString();
                    PopUpData po = ScriptableObject.CreateInstance<PopUpData>();
                    // An interrupting error produces popup data with 0 buttons; otherwise it gets
                    // 1.
                    po.buttons = storedResult.HasToInterrupt?0:1;
                    po.message = storedResult.Message;
                    po.title = "Error";

                    this.LoginError.Value = po;
                }
                else
                {
                    IExerciseConfiguration config = new ExerciseConfiguration(_template);
                    fpsd.ExerciseConfiguration = config;
                    this.LoginResponse.Value = fpsd;
                }
            }
            base.OnUpdate();
        }

        void HandleOnInteropResult(IInterOpResult result)
        {
            // The handler removes itself first, so a single login request is handled at most once.
            InteropService.OnInteropResult -= HandleOnInteropResult;
            storedResult = result;
            LoginInteropResult loginResult = (LoginInteropResult)result;
            {
                loginResultCode.Value = result.ReturnCode;
                loginResultMessage.Value = result.Message;

                // Success needs the error code, the error group and the return code all to be 0.
                // Any non-zero value selects LoginErrorEvent below.
                if ((loginResult.ErrorCode == 0) && (loginResult.ErrorGroup == 0) && (loginResultCode.Value == 0))
                {
                    LoginResponse loginData = loginResult.PayLoad as LoginResponse;

                    if (ObjectUtil.IsNotNull(loginData.StudentProfile))
                    {
                        BaseStudent.CloneStudent(ContextService.CurrentStudent, loginData.StudentProfile);
                    }

                    if (ObjectUtil.IsNotNull(loginData.SessionID))
                    {
                        ContextService.SetVariableValue("SessionID", loginData.SessionID);
                    }

                    fpsd.Exercises = loginData.exercises;
                    fpsd.FreeExercise = loginData.freeExercise;

                    // An event is chosen only when there is a free exercise, or a scheduled one
                    // that has a config. Otherwise the handler returns without choosing an event.
                    if ((loginData.freeExercise != null) || ((loginData.scheduledExercise != null) && (loginData.scheduledExercise.ExerciseConfig != null)))
                    {
                        switch (loginResult.loginCodes)
                        {
                            case LOGIN_CODES.LOGIN_CONTINUE:
                                nextEvent = this.SuccessEvent;
                                // A plain continue marks the session as not programmed.
                                ContextService.SetVariableValue("ProgrammedExercise", false);
                                break;
                            case LOGIN_CODES.LOGIN_ERROR:
                                nextEvent = this.LoginErrorEvent;
                                break;
                            case LOGIN_CODES.LOGIN_SCHEDULED:
                                FillScheduledValues(loginData.scheduledExercise.ExerciseConfig);
                                nextEvent = this.ScheduledEvent;
                                // A scheduled login counts as programmed only when its exercise
                                // config carries a SessionID.
                                if (ObjectUtil.IsNotNull(loginData.scheduledExercise.ExerciseConfig.SessionID))
                                {
                                    ContextService.SetVariableValue("ProgrammedExercise", true);
                                }
                                else
                                {
                                    ContextService.SetVariableValue("ProgrammedExercise", false);
                                }
                                break;
                            default:
                                // Any unrecognised login code logs a warning and falls back to
                                // SuccessEvent.
                                Debug.LogWarning(logTag + " Estado [" + loginResult.loginCodes + "] no definido para la salida. Sale por Continue");
                                nextEvent = this.SuccessEvent;
                                break;
                        }

                        // The template is the first entry of the product's exercise list, looked
                        // up in the templates database.
                        _template = this.Configuration.ExerciseTemplatesDB[this.Configuration.ProductExercises[0]];
                        return;
                    }
                    
                }
                else {
                    nextEvent = this.LoginErrorEvent;
                }

            }
            
        }
    }
}
