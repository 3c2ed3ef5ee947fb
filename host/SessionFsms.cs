// The states of the product's FSMs (ProductFsms) that hold the session, start-up check, context, GUI and lifecycle
// actions, and the login FSM, built in code as ProductFsms builds the rest (the FSM assets are not in the sources).
//
// Every product's start-up checks begin with the two that are not licence checks; they run behind the licence checks
// too (ProductFsms.StartAndChecks):
//   InstanceCheck (InstanceControllerAction: another instance of the product runs) -FINISHED-> UserCheck
//   (CheckJALTALORSimUserAction: the Windows user of the installation) -FINISHED-> SystemCheck (or the first state
//   behind the licence checks); INSTANCE_RUNNING, INVALID_USER -> CheckFailed (a popup; the FSM stops there);
//   WARNING (another program that the simulator does not run beside) -> CheckWarning, a popup whose ACCEPT -> UserCheck.
// The simulator's product FSM (ProductFsms.ProductFsmPrefab) adds:
//   StartTMSimulator (./TrainingManager holds .tm files) -> the same checks, prefixed TM -> EditorLogin (no training
//   server: the free practice's screen data) -SUCCESS-> ParseExercise (the TM test exercise in the context)
//   -SUCCESS-> Confirmation.
//   Login (the session batch runs) -MAIN_MENU-> CheckStudent: REGISTERED, GUEST -> MainMenu; NEW -> ConfirmRegistration
//   (a popup): ACCEPT -> Registration (ConfirmedRegistration 1) -FINISHED-> Login; CANCEL -> LoginScreen.
//   MainMenu -SelectTMExercise-> TMExercise (the .tm file that the configuration menu put in the context's
//   TMFilePath) -CONFIRMATION-> Confirmation; -CONFIGURATION-> Configuration.
//   LoginScreen -Update (the login menu's update button)-> Update (the update's popup): ACCEPT -> LaunchUpdate (quits for
//   the update); CANCEL -> LoginScreen.
//   MainMenu -Restart-> Restart (the simulator starts again with its command line, and quits); LoginScreen,
//   ConfigurationMenu, MainMenu -Exit-> Exit (the main menu's exit, and what the configuration menu's exit button sends
//   before it quits: the final batch runs, then PlayMaker's Application Quit).
//   Logout -CONTINUE-> ClearContext -FINISHED-> InitialLogin. Confirmation publishes its screen data on the event hub.
// The simulation scene's FSM: Exercise -CancelExercise (Escape: Exercise_EscapePressed)-> ConfirmCancel (a popup): ACCEPT -> CancelExercise (the session
// ends without results) -CONTINUE-> Finalize; CANCEL -> Exercise.
// The exercise's FSM: Mode: SIMULATOR -> Exercise; PI -> Follow (the instructor post follows the exercise).
// The simulation scene's loading screen FSM (LoadingFSM, beside the scene's FSM): Loading (its screen data holds the
// scene orchestrator) -START_EXERCISE (the orchestrator has loaded the exercise)-> Loaded.
// The login FSM (Product_LoginFsmPrefabName, which the login screens ask ProductFsmFactory for): Authentication (the
// context's or the configuration's AuthenticationType) -FINISHED-> Identity, where the login screens send what they
// read: StudentCPF, InstructorCPF (the digits in gCPF), StudentFingerprint, InstructorFingerprint (the reader's
// files in gFingerprintFIR, gFingerprintWSQ, gFingerprintJPG), StudentCIP, InstructorCIP (put in the context by the
// screen); the instructor's go back to Identity, the student's to SendLogin, which sends Login to the product's FSM.
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.PlayMaker.Actions;
using UnityEngine;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        public const string LoadingFsmName = "LoadingFSM";

        // The checks that are not licence checks, their states prefixed, before next; returns the first one's name.
        private static string StartUpChecks(FsmBuilder fsm, string prefix, string next)
        {
            fsm.State(prefix + "InstanceCheck", new FsmStateAction[] { Action<InstanceControllerAction>(a =>
                {
                    a.SimulatorExecData = fsm.Object("gLoginError");
                    a.ExternalExecData = fsm.Object("gLoginError");
                    a.eventError = Event("INSTANCE_RUNNING");
                    a.eventWarn = Event("WARNING");
                }) },
                "FINISHED", prefix + "UserCheck", "INSTANCE_RUNNING", "CheckFailed", "WARNING", prefix + "CheckWarning");
            fsm.State(prefix + "CheckWarning", new FsmStateAction[] { Popup(fsm, true, "ACCEPT") }, "ACCEPT", prefix + "UserCheck");
            fsm.State(prefix + "UserCheck", new FsmStateAction[] { Action<CheckJALTALORSimUserAction>(a =>
                {
                    a.InvalidWindowsUserName = Event("INVALID_USER");
                    a.ErrorMessage = fsm.Object("gLoginError");
                }) },
                "FINISHED", next, "INVALID_USER", "CheckFailed");
            return prefix + "InstanceCheck";
        }

        // The simulator's states of the TM start, the student's registration, the TM file, the update, the restart and
        // the exit, and the context's clearing at the logout.
        private static void SessionStates(FsmBuilder fsm)
        {
            fsm.State("EditorLogin", new FsmStateAction[] { Action<EditorLoginAction>(a =>
                {
                    a.SuccessEvent = Event("SUCCESS");
                    a.LoginResponse = fsm.Object("gLoginResponse");
                }) },
                "SUCCESS", "ParseExercise", "gOnError", "Error");
            fsm.State("ParseExercise", new FsmStateAction[] { Action<ParseExerciseAction>(a => a.SuccessEvent = Event("SUCCESS")) },
                "SUCCESS", "Confirmation", "gOnError", "Error");

            fsm.State("CheckStudent", new FsmStateAction[] { Action<CheckStudentIdAction>(a =>
                {
                    a.NewStudentEvent = Event("NEW");
                    a.RegisteredStudentEvent = Event("REGISTERED");
                    a.GuestStudentEvent = Event("GUEST");
                }) },
                "NEW", "ConfirmRegistration", "REGISTERED", "MainMenu", "GUEST", "MainMenu", "gOnError", "Error");
            fsm.State("ConfirmRegistration", new FsmStateAction[] { BasicPopup("hud_new_student_title", "hud_new_student_description") },
                "ACCEPT", "Registration", "CANCEL", "LoginScreen", "gOnError", "Error");
            fsm.State("Registration", new FsmStateAction[] { Action<SetContextConfirmedRegistrationAction>(a => a.ConfirmedRegistrationValue.Value = "1") },
                "FINISHED", "Login");

            fsm.State("TMExercise", new FsmStateAction[] { Action<TMExerciseFileDirectLoadAction>(a =>
                {
                    a.eventSendToConfirmation = Event("CONFIRMATION");
                    a.eventSendToConfiguration = Event("CONFIGURATION");
                    a.ExerciseInfo = fsm.Object(ProductFsms.MultivalueExercise);
                }) },
                "CONFIRMATION", "Confirmation", "CONFIGURATION", "Configuration", "gOnError", "Error");

            fsm.State("Update", new FsmStateAction[]
                {
                    Action<HUDUpdatePopupData>(a => a.PopupDataContainer = fsm.Object("gUpdatePopup")),
                    Action<GUIServiceShowPopupAction>(a =>
                    {
                        a.popupData = new FsmVar { variableName = "gUpdatePopup" };
                        a.showAcceptButton = true;
                        a.showCancelButton = true;
                        a.closeOnClick = true;
                        a.acceptEvent = Event("ACCEPT");
                        a.cancelEvent = Event("CANCEL");
                    })
                },
                "ACCEPT", "LaunchUpdate", "CANCEL", "LoginScreen", "gOnError", "Error");
            fsm.State("LaunchUpdate", new FsmStateAction[] { new LaunchUpdateAction() });
            fsm.State("Restart", new FsmStateAction[] { new RestartSimAction() });
            fsm.State("Exit", new FsmStateAction[] { new RestartSimulatorAction(), new ApplicationQuit() });

            fsm.State("ClearContext", new FsmStateAction[] { new ContextClear() }, "FINISHED", "InitialLogin");
        }

        // The confirmation's screen data (the exercise and its parameters in the context), published on the event hub.
        private static FsmStateAction[] ConfirmationActions(FsmBuilder fsm)
        {
            return new FsmStateAction[]
            {
                Action<ContextExercisesParamsToScreenData>(a => a.ScreenDataContainer = fsm.Object("gConfirmData")),
                Action<EventHUBAction>(a => a.message = fsm.Object("gConfirmData")),
                HudMenuPages.ShowConfirmation(fsm.Object("gConfirmData"))
            };
        }

        // A simulation scene FSM's cancel of the exercise from the state exercise: a popup asks; its accept ends the
        // exercise and its session without results and goes to finalize.
        private static void CancelExerciseStates(FsmBuilder fsm, string exercise, string finalize)
        {
            fsm.State("ConfirmCancel", new FsmStateAction[] { BasicPopup("hud_pause_cancel_title", "hud_pause_cancel_description") },
                "ACCEPT", "CancelExercise", "CANCEL", exercise);
            fsm.State("CancelExercise", new FsmStateAction[] { new OnExerciseEnd(), Action<CancelExerciseAction>(a => a.EventContinue = Event("CONTINUE")) },
                "CONTINUE", finalize);
        }

        // The exercise FSM's start: the simulator runs the exercise in the state exercise, the instructor post follows it.
        private static void ExerciseStart(FsmBuilder fsm, string exercise)
        {
            fsm.State("Mode", new FsmStateAction[] { Action<IsPIAction>(a =>
                {
                    a.IsPIEvent = Event("PI");
                    a.IsNotPiEvent = Event("SIMULATOR");
                }) },
                "PI", "Follow", "SIMULATOR", exercise);
            fsm.State("Follow", new FsmStateAction[0]);
        }

        // The simulation scene's loading screen FSM: its screen data holds the scene orchestrator (whose progress the
        // screen shows) while it loads the exercise, and it waits until the orchestrator has loaded it.
        public static GameObject LoadingFsm()
        {
            var fsm = new FsmBuilder();
            fsm.State("Loading", new FsmStateAction[]
                {
                    Action<OrchestratorToScreenDataAction>(a => a.ScreenData = fsm.Object("gLoadScreenData")),
                    Action<OrchestratorReadyAction>(a => a.StartExerciseEvent = Event("START_EXERCISE"))
                },
                "START_EXERCISE", "Loaded");
            fsm.State("Loaded", new FsmStateAction[0]);
            var gameObject = new GameObject(LoadingFsmName);
            gameObject.AddComponent<PlayMakerFSM>().Fsm = fsm.Build(LoadingFsmName, "Loading");
            gameObject.AddComponent<TellaDor.PlayMaker.PlayMakerFsmInjector>();
            return gameObject;
        }

        // The login FSM prefab under the name the product gives (a product that names none has none).
        public static void AddLoginFsm(IProductModel product)
        {
            try
            {
                var prefabName = product.ProductLoginFsmPrefabName;
                UnityHost.AddResource(prefabName, LoginFsmPrefab(prefabName));
            }
            catch (KeyNotFoundException)
            {
            }
        }

        // The login FSM prefab under its name (see the header).
        private static GameObject LoginFsmPrefab(string prefabName)
        {
            var fsm = new FsmBuilder();
            var cpf = new FsmString { Name = "gCPF" };
            var authentication = new FsmString { Name = "gAuthenticationType" };
            var fingerprint = new[] { "gFingerprintFIR", "gFingerprintWSQ", "gFingerprintJPG" }.Select(n => new FsmString { Name = n }).ToArray();
            fsm.State("Authentication", new FsmStateAction[] { Action<GetContextStringVariableAction>(a =>
                {
                    a.variableName = "AuthenticationType";
                    a.variableValue = authentication;
                }) },
                "FINISHED", "Identity");
            fsm.State("Identity", new FsmStateAction[0], "StudentCPF", "StudentCPF", "InstructorCPF", "InstructorCPF",
                "StudentFingerprint", "StudentFingerprint", "InstructorFingerprint", "InstructorFingerprint", "StudentCIP", "SendLogin", "InstructorCIP", "Identity");
            foreach (var student in new[] { true, false })
            {
                var person = student ? "Student" : "Instructor";
                var next = student ? "SendLogin" : "Identity";
                fsm.State(person + "CPF", new FsmStateAction[] { Action<SetContextCPFInfo>(a =>
                    {
                        a.IsStudentCPFCode = student;
                        a.CPFStringContainer = cpf;
                    }) },
                    "FINISHED", next);
                fsm.State(person + "Fingerprint", new FsmStateAction[] { Action<SetContextFingerprintInfo>(a =>
                    {
                        a.IsStudentFingerPrint = student;
                        a.FingerprintTextFIR = fingerprint[0];
                        a.FingerprintBase64WSQ = fingerprint[1];
                        a.FingerprintBase64JPG = fingerprint[2];
                    }) },
                    "FINISHED", next);
            }
            fsm.State("SendLogin", new FsmStateAction[] { Action<SendEvent>(a =>
                {
                    a.eventTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.BroadcastAll, excludeSelf = new FsmBool { Value = true } };
                    a.sendEvent = Event("Login");
                }) },
                "FINISHED", "Identity");
            var built = fsm.Build(prefabName, "Authentication");
            built.Variables.StringVariables = new[] { cpf, authentication }.Concat(fingerprint).ToArray();
            return FsmPrefab(prefabName, built);
        }

        // A popup of the GUI service with its title and description (localization keys), its accept and cancel
        // buttons answering ACCEPT and CANCEL.
        private static GUIServiceShowBasicPopupAction BasicPopup(string title, string description)
        {
            return Action<GUIServiceShowBasicPopupAction>(a =>
            {
                a.titleLocKey = title;
                a.descriptionLocKey.Value = description;
                a.showAcceptButton = true;
                a.showCancelButton = true;
                a.closeWhenActionFinish = true;
                a.acceptEvent = Event("ACCEPT");
                a.cancelEvent = Event("CANCEL");
            });
        }
    }

    // The GUI service's default popup (a HUD prefab of the Resources, "DefaultBlockPopupPrefab"): the simple popup with
    // its accept and cancel buttons, which give their signal to the popup's callback.
    public static class SessionPopups
    {
        public const string DefaultPopup = "DefaultBlockPopupPrefab";

        public static void Define()
        {
            var prefab = TellaDorHost.Prefab<SimplePopup>(DefaultPopup);
            var popup = prefab.GetComponent<SimplePopup>();
            popup.acceptButton = Button(prefab.transform, "AcceptButton");
            popup.cancelButton = Button(prefab.transform, "CancelButton");
            UnityHost.AddResource(DefaultPopup, prefab);
        }

        private static GameObject Button(Transform parent, string name)
        {
            var button = UnityHost.CreatePrefab(name);
            button.transform.SetParent(parent, false);
            button.AddComponent<HDialogButton>();
            return button;
        }
    }
}
