// The PlayMaker FSMs of the product and of its simulation scene, built in code as the host builds the scenes and
// prefabs: the FSM assets are not in the sources. Each state holds the project's own actions, with the events,
// variables and transitions that the actions' fields, comments and callers imply; a PlayMakerFsmInjector beside each
// FSM injects its actions with the container that instantiates the FSM (ProductFsmFactory's) or holds its scene.
//
// The product's FSM (the prefab that ProductFsmFactory instantiates, "StartSimulator" from ProductConfigurator):
//   Start -StartSimulator (or StartTMSimulator, sent when ./TrainingManager holds .tm files)-> SystemCheck
//   -FINISHED-> CheckSim -CONTINUE-> InitialLogin                                        (the start-up checks)
//   SystemCheck, CheckSim -CHECK_FAILED-> CheckFailed: the refusal's popup; the FSM stops there.
//   InitialLogin -LOGIN-> LoginScreen -Login-> Login                     (the user's identity is in the context)
//   LoginScreen -ConfigurationMenu (the login menu's button)-> ConfigurationMenu (the configuration menu: host/HudMenus.cs)
//   -BackToMenu (its accept and cancel buttons)-> LoginScreen
//   InitialLogin, Login -MAIN_MENU-> MainMenu; -CONFIRMATION-> Confirmation (a scheduled exercise)
//   MainMenu (the main menu's screen: host/HudMenus.cs) -FreePractice-> FreePractice (its screen with gLoginResponse)
//   -AcceptExercise-> SetOcclusionScene (its accept button put the exercise in the context); -BackToMenu-> MainMenu
//   MainMenu -SelectReplay-> ReplayMode -FINISHED-> SetOcclusionScene (the replay list put the file in "ReplayFilePath";
//   the mode is Replay, and the replay's scenery names the simulation's scene)
//   MainMenu -SelectExercise-> ExerciseInfo -CONFIRMATION-> Confirmation; -CONFIGURATION-> Configuration (a teaching
//   plan's Training Manager exercise whose parameters have several values: the free practice's screen with them, in
//   gMultivalueExercise; its cancel button -BackToMenu-> MainMenu)
//   MainMenu -TeachingPlan-> TeachingPlan (its screen with gLoginResponse) -TeachingPlanConfirm-> TeachingPlanConfirm (a
//   teaching plan's exercise: host/HudTeachingPlan.cs) -SelectExercise-> ExerciseInfo; TeachingPlan -BackToMenu-> MainMenu
//   MainMenu -LOGOUT-> Logout (the menu's logout button) -CONTINUE-> InitialLogin
//   Confirmation, Configuration -AcceptExercise-> SetOcclusionScene (the scenery's occlusion scene, if it has one,
//   else "SimulationScene", is the simulation's scene) -FINISHED-> Simulation (the simulator hosts the exercise's
//   network session: host/Network.cs) -FINISHED-> InSimulation (it loads; the simulator announces itself and its
//   student to the instructor posts: StartDiscovery)
//   InSimulation -BackToMenu-> BackFromSimulation -FINISHED-> SimulationMode -FINISHED-> InitialLogin (the simulation
//   scene unloads and its network session ends; the mode is Simulation again after a replay; the
//   backend still has the student logged in, so InitialLogin leads to the main menu); LOGOUT -> Logout -> InitialLogin.
//   InSimulation -ExerciseEnded-> BackFromExercise (as BackFromSimulation) -FINISHED-> Results (the ended exercise's
//   results: host/HudResults.cs) -BackToMenu (their accept button)-> SimulationMode (which hides the HUD's screens)
// ErrorHandler's "gOnError" (its popup in gLoginError): before the checks, Start -> StartError, a popup without
// buttons where the FSM stops; after them, each state -> Error (the name that ErrorHandler looks for), a popup whose
// ACCEPT leads to BackFromSimulation. The check states take no gOnError: nothing leads past a refusal.
// The exercise's FSM (the product's Product_FreeExercisePrefabName, which ExerciseInstantiatorPlugin instantiates in
// the simulation scene while the orchestrator loads, injected by the scene's container): its Exercise state holds
// what the exercise checks (nothing for the free practice).
// The simulation scene's FSM (in "SimulationScene", injected by its scene context):
//   LoadExercise -START_EXERCISE-> IsReplay -EXERCISE-> BeginExercise -CONTINUE-> StartClock -> Exercise (the clock
//   starts, the dashboard shows: host/Hud.cs) -EndExercise-> EndExercise -CONTINUE-> FinalizeExercise (the clock stops,
//   the HUD hides) -FINISHED-> ExerciseEnded (sends ExerciseEnded to the product's FSM); -ERROR-> Finalize (the same)
//   -FINISHED-> BackToMenu (sends BackToMenu to the product's FSM). EndExercise also comes when the exercise's time runs
//   out and when a Training Manager exercise's script ends it (ExerciseEndListener, beside the FSM)
//   IsReplay -REPLAY-> Replay -EndExercise-> EndReplay -FINISHED-> Finalize (a replay: no session with the training
//   server; the replay HUD plays it, and its exit sends EndExercise)
// The states of the checks that are not licence checks, the TM start, the registration, the TM file, the update,
// restart and exit, the exercise's cancel, the loading screen's FSM and the login FSM: host/SessionFsms.cs (its header).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        public const string SimulationFsmName = "SimulationFSM";

        // What the simulation scene's FSM sends to the product's after an ended exercise (not a cancelled one or a
        // replay): its results show before the menu.
        public const string ExerciseEndedEvent = "ExerciseEnded";

        // The product FSM's variable of the Training Manager exercise whose parameters the student chooses
        // (Configuration), apart from the login's screen data.
        public const string MultivalueExercise = "gMultivalueExercise";

        // The product's FSM prefab under its name. Behind the licence checks (a caller in code only), StartSimulator
        // leads to the first state after them.
        public static GameObject ProductFsmPrefab(string prefabName, bool behindLicenceChecks)
        {
            var fsm = new FsmBuilder();
            StartAndChecks(fsm, behindLicenceChecks, "InitialLogin", "EditorLogin");
            SessionStates(fsm);
            fsm.State("InitialLogin", new FsmStateAction[] { Action<InitialLoginAction>(a =>
                {
                    a.eventSendToLogin = Event("LOGIN");
                    a.eventSendToMainMenu = Event("MAIN_MENU");
                    a.eventSendToConfirmation = Event("CONFIRMATION");
                    a.eventSendToLogout = Event("LOGOUT");
                    a.eventError = Event("ERROR");
                    a.LoginResponse = fsm.Object("gLoginResponse");
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "LOGIN", "LoginScreen", "MAIN_MENU", "MainMenu", "CONFIRMATION", "Confirmation", "LOGOUT", "Logout", "ERROR", "Error", "gOnError", "Error");
            fsm.State("LoginScreen", HudMenus.LoginScreen(), "Login", "Login", HudMenus.ConfigurationMenuEvent, "ConfigurationMenu",
                HudMenus.UpdateEvent, "Update", "Exit", "Exit", "gOnError", "Error");
            fsm.State("ConfigurationMenu", new FsmStateAction[] { Hud.ChangeScreen(HudMenus.ConfigurationScreen) }, HudMenus.BackToMenuEvent, "LoginScreen",
                "Exit", "Exit", "gOnError", "Error");
            fsm.State("Login", new FsmStateAction[] { Action<LoginAction>(a =>
                {
                    a.SuccessEvent = Event("MAIN_MENU");
                    a.ScheduledEvent = Event("CONFIRMATION");
                    a.LoginErrorEvent = Event("ERROR");
                    a.LoginResponse = fsm.Object("gLoginResponse");
                    a.LoginError = fsm.Object("gLoginError");
                }), new SessionBatchAction() },
                "MAIN_MENU", "CheckStudent", "CONFIRMATION", "Confirmation", "ERROR", "Error", "gOnError", "Error");
            fsm.State("Logout", new FsmStateAction[] { new GUIServiceShowMessageAction { messageLocKey = "ws_generic_waitingforresponse" }, Action<LogoutAction>(a =>
                {
                    a.eventContinue = Event("CONTINUE");
                    a.eventError = Event("ERROR");
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "CONTINUE", "ClearContext", "ERROR", "Error", "gOnError", "Error");
            fsm.State("MainMenu", new FsmStateAction[] { Hud.ChangeScreen(HudMenus.MainMenuScreen) }, HudFreePractice.FreePracticeScreen, "FreePractice",
                HudTeachingPlan.TeachingPlanScreen, "TeachingPlan", "SelectExercise", "ExerciseInfo", "SelectReplay", "ReplayMode", "LOGOUT", "Logout",
                "SelectTMExercise", "TMExercise", "Restart", "Restart", "Exit", "Exit", "gOnError", "Error");
            fsm.State("FreePractice", new FsmStateAction[] { Hud.ChangeScreen(HudFreePractice.FreePracticeScreen, fsm.Object("gLoginResponse")) },
                "AcceptExercise", "SetOcclusionScene", HudMenus.BackToMenuEvent, "MainMenu", "gOnError", "Error");
            fsm.State("TeachingPlan", new FsmStateAction[] { Hud.ChangeScreen(HudTeachingPlan.TeachingPlanScreen, fsm.Object("gLoginResponse")) },
                HudTeachingPlan.ConfirmEvent, "TeachingPlanConfirm", HudMenus.BackToMenuEvent, "MainMenu", "gOnError", "Error");
            fsm.State("TeachingPlanConfirm", new FsmStateAction[] { HudTeachingPlan.ShowConfirmation() }, "SelectExercise", "ExerciseInfo", "gOnError", "Error");
            fsm.State("ReplayMode", new FsmStateAction[] { new SetSimulatorModeAction { modeSelected = TellaDor.SimulatorModes.Mode.Replay } }, "FINISHED", "SetOcclusionScene");
            fsm.State("ExerciseInfo", new FsmStateAction[] { new GUIServiceShowProgressPopupAction(), Action<ExerciseInfoAction>(a =>
                {
                    a.eventSendToConfirmation = Event("CONFIRMATION");
                    a.eventSendToConfiguration = Event("CONFIGURATION");
                    a.eventError = Event("ERROR");
                    a.eventDownloadTMError = Event("ERROR");
                    a.ExerciseMultivalueResponse = fsm.Object(MultivalueExercise);
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "CONFIRMATION", "Confirmation", "CONFIGURATION", "Configuration", "ERROR", "Error", "gOnError", "Error");
            fsm.State("Confirmation", ConfirmationActions(fsm), "AcceptExercise", "SetOcclusionScene", "gOnError", "Error");
            fsm.State("Configuration", new FsmStateAction[] { Hud.ChangeScreen(HudFreePractice.FreePracticeScreen, fsm.Object(MultivalueExercise)) },
                "AcceptExercise", "SetOcclusionScene", HudMenus.BackToMenuEvent, "MainMenu", "gOnError", "Error");
            fsm.State("SetOcclusionScene", new FsmStateAction[] { Action<SetOcclusionScene>(a => { }) }, "FINISHED", "Simulation", "gOnError", "Error");
            fsm.State("Simulation", new FsmStateAction[] { new StartNetAction(), new OrchestratorOnSimulationAction() }, "FINISHED", "InSimulation", "gOnError", "Error");
            fsm.State("InSimulation", new FsmStateAction[] { new StartDiscovery() }, "BackToMenu", "BackFromSimulation", ExerciseEndedEvent, "BackFromExercise", "gOnError", "Error");
            fsm.State("BackFromSimulation", new FsmStateAction[] { new OrchestratorOnMenuAction(), new StopNetAction() }, "FINISHED", "SimulationMode", "gOnError", "Error");
            fsm.State("BackFromExercise", new FsmStateAction[] { new OrchestratorOnMenuAction(), new StopNetAction() }, "FINISHED", "Results", "gOnError", "Error");
            fsm.State("Results", ResultsActions(fsm), HudResults.AcceptEvent, "SimulationMode", "gOnError", "Error");
            fsm.State("SimulationMode", new FsmStateAction[] { new SetSimulatorModeAction { modeSelected = TellaDor.SimulatorModes.Mode.Simulation }, new ContextExerciseClear(), Hud.HideAllScreens() }, "FINISHED", "InitialLogin");
            fsm.State("Error", new FsmStateAction[] { Popup(fsm, true, "ACCEPT") }, "ACCEPT", "BackFromSimulation");

            return FsmPrefab(prefabName, fsm.Build(prefabName, "Start"));
        }

        // The exercise's FSM prefab: the exercise runs in its Exercise state.
        public static GameObject ExerciseFsmPrefab(string prefabName)
        {
            var fsm = new FsmBuilder();
            ExerciseStart(fsm, "Exercise");
            fsm.State("Exercise", new FsmStateAction[0]);
            return FsmPrefab(prefabName, fsm.Build(prefabName, "Mode"));
        }

        // The simulation scene's FSM, which drives the scene orchestrator through the exercise.
        public static GameObject SimulationFsm()
        {
            var fsm = new FsmBuilder();
            fsm.State("LoadExercise", new FsmStateAction[] { Action<OrchestratorLoadExerciseAction>(a => a.StartExerciseEvent = Event("START_EXERCISE")) },
                "START_EXERCISE", "IsReplay");
            fsm.State("IsReplay", new FsmStateAction[] { Action<IsReplayAction>(a =>
                {
                    a.IsReplayEvent = Event("REPLAY");
                    a.IsNotReplayEvent = Event("EXERCISE");
                }) },
                "EXERCISE", "BeginExercise", "REPLAY", "Replay");
            fsm.State("Replay", new FsmStateAction[0], "EndExercise", "EndReplay");
            fsm.State("EndReplay", new FsmStateAction[] { new OnExerciseEnd() }, "FINISHED", "Finalize");
            fsm.State("BeginExercise", new FsmStateAction[] { Action<BeginExerciseAction>(a =>
                {
                    a.EventContinue = Event("CONTINUE");
                    a.EventError = Event("ERROR");
                    a.StoreInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "CONTINUE", "StartClock", "ERROR", "Finalize");
            fsm.State("StartClock", new FsmStateAction[] { SimulatorNetwork.ExerciseClock("InitializeExercise"), Hud.ChangeScreen(Hud.DashboardScreen) }, "FINISHED", "Exercise");
            var escape = new FsmBool { Name = "Escape" };
            fsm.State("Exercise", new FsmStateAction[] { ButtonHeld(escape, RewiredActions.Exercise_EscapePressed), Test(escape, "CancelExercise", null) },
                "EndExercise", "EndExercise", "CancelExercise", "ConfirmCancel");
            CancelExerciseStates(fsm, "Exercise", "Finalize");
            fsm.State("EndExercise", new FsmStateAction[] { new OnExerciseEnd(), Action<EndExerciseAction>(a =>
                {
                    a.EventContinue = Event("CONTINUE");
                    a.EventError = Event("ERROR");
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                    a.ExerciseResult = EventLogObjects.ExerciseResult();
                }) },
                "CONTINUE", "FinalizeExercise", "ERROR", "Finalize");
            fsm.State("Finalize", FinalizeActions(), "FINISHED", "BackToMenu");
            fsm.State("FinalizeExercise", FinalizeActions(), "FINISHED", ExerciseEndedEvent);
            BackToMenu(fsm);
            BackToMenu(fsm, ExerciseEndedEvent);
            var gameObject = SceneFsm(fsm, "LoadExercise");
            gameObject.AddComponent<ExerciseEndListener>();
            return gameObject;
        }

        // Beside the simulation scene's FSM: the end of the exercise's time (the clock's OnExerciseCompleted) and a
        // Training Manager exercise's end (its script's SmartExercise.EndExercise, the scene service's OnExerciseEnded)
        // end the exercise: EndExercise to the FSM.
        private sealed class ExerciseEndListener : MonoBehaviour
        {
            private SMKTimeManager clock;
            private ITrainingManagerSceneService trainingManager;

            [Zenject.Inject]
            private void Listen(SMKTimeManager clock, ITrainingManagerSceneService trainingManager)
            {
                this.clock = clock;
                this.trainingManager = trainingManager;
                clock.OnExerciseCompleted += EndExercise;
                trainingManager.OnExerciseEnded += EndExercise;
            }

            private void EndExercise()
            {
                GetComponent<PlayMakerFSM>().SendEvent("EndExercise");
            }

            private void OnDestroy()
            {
                clock.OnExerciseCompleted -= EndExercise;
                trainingManager.OnExerciseEnded -= EndExercise;
            }
        }

        // The start and the start-up checks that every product's FSM begins with: Start -StartSimulator,
        // StartTMSimulator-> the checks that are not licence checks (SessionFsms.StartUpChecks) -> SystemCheck
        // -FINISHED-> CheckSim -CONTINUE-> the product's first state (behind the licence checks, straight from the
        // other checks to it); a refusal leads to CheckFailed, where the FSM stops, and an error before the checks to
        // StartError. A product whose TM start (StartTMSimulator) leads elsewhere has its own chain of the same checks,
        // their states prefixed with TM. The check states take no gOnError: nothing leads past a refusal.
        private static void StartAndChecks(FsmBuilder fsm, bool behindLicenceChecks, string firstState, string tmFirstState = null)
        {
            var afterStart = Checks(fsm, string.Empty, behindLicenceChecks, firstState);
            var afterTMStart = tmFirstState == null ? afterStart : Checks(fsm, "TM", behindLicenceChecks, tmFirstState);
            fsm.State("Start", new FsmStateAction[] { new CloseLogAction() },
                "StartSimulator", afterStart, "StartTMSimulator", afterTMStart, "gOnError", "StartError");
            fsm.State("StartError", new FsmStateAction[] { Popup(fsm, false, null) });
            fsm.State("CheckFailed", new FsmStateAction[] { Popup(fsm, true, null) });
        }

        // The chain of checks before firstState, its states' names prefixed; returns the name of its first state.
        private static string Checks(FsmBuilder fsm, string prefix, bool behindLicenceChecks, string firstState)
        {
            fsm.State(prefix + "SystemCheck", new FsmStateAction[] { Action<SystemCheckAction>(a =>
                {
                    a.eventError = Event("CHECK_FAILED");
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "FINISHED", prefix + "CheckSim", "CHECK_FAILED", "CheckFailed");
            fsm.State(prefix + "CheckSim", new FsmStateAction[] { Action<CheckSimAction>(a =>
                {
                    a.eventContinue = Event("CONTINUE");
                    a.eventError = Event("CHECK_FAILED");
                    a.storeSimulatorInfo = fsm.Object("gSimulatorInfo");
                    a.storeInteropResultsIn = fsm.Object("gLoginError");
                }) },
                "CONTINUE", firstState, "CHECK_FAILED", "CheckFailed");
            return StartUpChecks(fsm, prefix, behindLicenceChecks ? firstState : prefix + "SystemCheck");
        }

        // The last state of a simulation scene's FSM: it tells the product's FSM that the exercise is over (the state's
        // name is the event that it sends: BackToMenu, or ExerciseEnded after an ended exercise, whose results show).
        private static void BackToMenu(FsmBuilder fsm, string sentEvent = "BackToMenu")
        {
            fsm.State(sentEvent, new FsmStateAction[] { Action<SendEvent>(a =>
                {
                    a.eventTarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.BroadcastAll, excludeSelf = new FsmBool { Value = true } };
                    a.sendEvent = Event(sentEvent);
                }) });
        }

        // The simulation scene's end of an exercise: the orchestrator finalizes it, the clock stops, the HUD hides.
        private static FsmStateAction[] FinalizeActions()
        {
            return new FsmStateAction[] { new OrchestratorFinalizeExerciseAction(), SimulatorNetwork.ExerciseClock("FinalizeExercise"), Hud.HideAllScreens() };
        }

        // The product FSM's Results state: the exercise's statistics (the context's) and result (gExerciseResult) in
        // the results screen's data, which the screen shows (host/HudResults.cs).
        private static FsmStateAction[] ResultsActions(FsmBuilder fsm)
        {
            var screenData = fsm.Object("gResultsInfo");
            return new FsmStateAction[]
            {
                Action<ContextExercisesStatisticsToScreenData>(a => a.ScreenDataContainer = fsm.Object("gStatisticsInfo")),
                Action<ContextScreenInformation>(a =>
                {
                    a.StatisticsScreenData = fsm.Object("gStatisticsInfo");
                    a.EndResults = EventLogObjects.ExerciseResult();
                    a.ScreenDataContainer = screenData;
                }),
                Hud.ChangeScreen(HudResults.ResultsScreen, screenData)
            };
        }

        // A simulation scene's FSM: a GameObject of the scene with the FSM and its injector.
        private static GameObject SceneFsm(FsmBuilder fsm, string startState)
        {
            var gameObject = new GameObject(SimulationFsmName);
            gameObject.AddComponent<PlayMakerFSM>().Fsm = fsm.Build(SimulationFsmName, startState);
            gameObject.AddComponent<PlayMakerFsmInjector>();
            return gameObject;
        }

        private static GameObject FsmPrefab(string name, Fsm fsm)
        {
            var prefab = UnityHost.CreatePrefab(name);
            prefab.AddComponent<PlayMakerFSM>().Fsm = fsm;
            prefab.AddComponent<PlayMakerFsmInjector>();
            return prefab;
        }

        // The popup of the error that an action (or ErrorHandler) stored in gLoginError.
        private static GUIServiceShowPopupAction Popup(FsmBuilder fsm, bool acceptButton, string acceptEvent)
        {
            fsm.Object("gLoginError");
            return Action<GUIServiceShowPopupAction>(a =>
            {
                a.popupData = new FsmVar { variableName = "gLoginError" };
                a.showAcceptButton = acceptButton;
                a.closeOnClick = true;
                a.acceptEvent = acceptEvent == null ? null : Event(acceptEvent);
            });
        }

        private static FsmEvent Event(string name)
        {
            return FsmEvent.GetFsmEvent(name);
        }

        // An action as PlayMaker's editor makes it: its variable fields are never null (a field that names no FSM
        // variable holds a value of its own), then set as the asset sets them.
        private static T Action<T>(Action<T> set) where T : FsmStateAction, new()
        {
            var action = new T();
            for (var type = typeof(T); type != typeof(FsmStateAction); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(action) == null)
                    {
                        field.SetValue(action, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
            set(action);
            return action;
        }

        private sealed class FsmBuilder
        {
            private readonly List<FsmState> states = new List<FsmState>();
            private readonly List<FsmObject> objects = new List<FsmObject>();

            // The FSM's object variable of that name.
            public FsmObject Object(string name)
            {
                var variable = objects.FirstOrDefault(v => v.Name == name);
                if (variable == null)
                {
                    variable = new FsmObject { Name = name };
                    objects.Add(variable);
                }
                return variable;
            }

            // A state with its actions and its transitions, given as pairs: event, next state.
            public void State(string name, FsmStateAction[] actions, params string[] transitions)
            {
                states.Add(new FsmState(name) { Actions = actions, Transitions = Transitions(transitions) });
            }

            public Fsm Build(string name, string startState)
            {
                var fsm = new Fsm { Name = name, States = states.ToArray(), StartState = startState };
                fsm.Variables.ObjectVariables = objects.ToArray();
                return fsm;
            }

            private static FsmTransition[] Transitions(string[] pairs)
            {
                var transitions = new FsmTransition[pairs.Length / 2];
                for (var i = 0; i < transitions.Length; i++)
                {
                    transitions[i] = new FsmTransition { FsmEvent = Event(pairs[2 * i]), ToState = pairs[2 * i + 1] };
                }
                return transitions;
            }
        }
    }
}
