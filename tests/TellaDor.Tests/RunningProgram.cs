using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The program started as the host starts it (as StartTests does), its log recorded until disposed.
    internal sealed class RunningProgram : IDisposable
    {
        public readonly List<string> Log = new List<string>();

        // The exceptions that the log shows: disposing the program fails on any but those that it logs on purpose on
        // this machine (no Babel board: it installs the input for the editor; no installation's batch files beside the
        // data folder) and those that a test makes on purpose and adds here.
        public readonly List<string> Exceptions = new List<string>();
        public readonly List<string> Expected = new List<string> { "BABEL error -1. Installing Input for Editor", "SessionBatch.bat", "FinalBatch.bat" };

        // setUp runs after the host's start, before the first frame (what the player's build settings and assets hold).
        public RunningProgram(bool behindLicenceChecks = false, string dataPath = null, Action setUp = null)
        {
            // The training server forgets the student that an earlier program logged in, who would stop this one's
            // InitialLogin.
            SocratesServer.Reset();
            UnityHost.Reset();
            // The simulator hosts its exercises' network on a free port of this machine unless the test chose one.
            SimulatorNetwork.Port = SimulatorNetwork.Port == SimulatorNetwork.DefaultPort ? NetworkTests.FreePort() : SimulatorNetwork.Port;
            // The handler is subscribed before the host starts, so the start-up messages reach the
            // log: the expected Babel exception and the output installer's lines that tests look
            // for.
            Application.logMessageReceived += Record;
            try
            {
                TellaDorHost.Start(dataPath ?? TellaDorHost.FindDataFolder(), behindLicenceChecks);
                setUp?.Invoke();
                // Waits up to 600 frames for either product's start event; a failed assert throws
                // into the catch below.
                Assert.True(UnityHost.RunUntil(() => Log.Any(l => l.Contains(": event StartSimulator") || l.Contains(": event StartTMSimulator")), 600));
            }
            catch
            {
                // The using statement never gets the object when the constructor throws, so
                // Dispose never runs. The handler is removed here, or later programs' messages
                // would keep going into this dropped log.
                Application.logMessageReceived -= Record;
                throw;
            }
        }

        public T Resolve<T>()
        {
            return ProjectContext.Instance.Container.Resolve<T>();
        }

        // The product's FSM.
        public PlayMakerFSM ProductFsm
        {
            get { return Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>(); }
        }

        // The container of the simulation scene, while it is loaded.
        public DiContainer Scene
        {
            // Throws unless exactly one loaded scene context belongs to the simulation scene.
            get { return Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "SimulationScene").Container; }
        }

        // The simulation scene's FSM, while it is loaded.
        public PlayMakerFSM SimulationFsm
        {
            get { return GameObject.Find("SimulationFSM").GetComponent<PlayMakerFSM>(); }
        }

        // Behind the checks, as a user does it: the student logs in (what the login screen does) if none is, opens the
        // free practice from the main menu and accepts it with the given parameters changed; returns when the exercise
        // runs in the simulation scene, at a frame with a physics step.
        public void StartFreePractice(params (string Key, string Value)[] changed)
        {
            AcceptFreePractice(changed);
            // SimulationFSM is looked up first, since SimulationFsm throws while the scene isn't
            // loaded. The physics-step wait below needs at most 6 frames: frames of 1/60 s and
            // steps of 1/50 s fall together every 0.1 s.
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && SimulationFsm.ActiveStateName == "Exercise", 600));
            // The tests count frames from one at which a physics step falls (a frame is 1/60 s, a step 1/50 s).
            Assert.True(UnityHost.RunUntil(() => Time.time - Time.fixedTime < 1f / 300f, 6));
        }

        // The student logs in if none is, opens the free practice from the main menu, changes the given parameters (what
        // its parameters' buttons store) and clicks its accept button.
        public void AcceptFreePractice(params (string Key, string Value)[] changed)
        {
            LogIn();
            MainMenuButton(0);
            Assert.Equal("FreePractice", ProductFsm.ActiveStateName);
            var menu = Object.FindObjectOfType<HCOM_FreePracticeMenu>();
            foreach (var parameter in changed)
            {
                menu.StoreParameter(parameter.Key, parameter.Value);
            }
            Object.FindObjectOfType<HButtonAcceptExerciseAction>().OnPointerClick(null);
        }

        // Once the main menu shows, its first button selected, the student goes down to its button (0 the free practice,
        // 1 the teaching plan, 2 disconnect) and accepts it.
        public void MainMenuButton(int index)
        {
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "MainMenu", 1200));
            var menu = Object.FindObjectOfType<HDES_MainMenu>();
            // The presses below count from the free practice button, so the selection must be
            // there first.
            Assert.Same(menu.FreePracticeSelectable.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            for (var i = 0; i < index; i++)
            {
                Device.Press(RewiredActions.Menu_Menu_Down);
            }
            Device.Press(RewiredActions.Menu_Menu_Accept);
        }

        // Once the student is logged in, with the menu actions: the teaching plan from the main menu, accept on its first
        // course, down to that exercise of it (0 the first), accept, and accept on its confirmation, which asks the
        // server for the exercise.
        public void ConfirmTeachingPlanExercise(int exercise)
        {
            MainMenuButton(1);
            Device.Press(RewiredActions.Menu_Menu_Accept);
            // This presses Down once more than the index: the first press leaves the course for
            // its first exercise, so exercise 0 takes one Down and exercise 2 takes three.
            for (var i = 0; i <= exercise; i++)
            {
                Device.Press(RewiredActions.Menu_Menu_Down);
            }
            Device.Press(RewiredActions.Menu_Menu_Accept);
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "TeachingPlanConfirm", 60));
            UnityHost.Run(1);
            Device.Press(RewiredActions.Menu_Menu_Accept);
        }

        // Runs until the user vehicle stands at its spawn point (the vehicle service places it a few physics steps after
        // the exercise's start).
        public void WaitForSpawn()
        {
            var vehicles = (VehicleDynamics.VehicleService)Scene.Resolve<VehicleDynamics.IVehicleService>();
            Assert.True(UnityHost.RunUntil(() => !vehicles.IsSpawning, 60));
        }

        // The student logs in from the login screen, if the product's FSM is not in its main menu already.
        public void LogIn()
        {
            var fsm = ProductFsm;
            // Either state ends the wait, so LogIn serves both a fresh program and one whose
            // student is already logged in.
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen" || fsm.ActiveStateName == "MainMenu", 60));
            if (fsm.ActiveStateName == "LoginScreen")
            {
                EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
            }
        }

        // With the menu actions, once the login screen shows: the CPF's digits on the number keys (each selects the
        // next digit), then accept.
        public void EnterCpf(string cpf = "12345678901")
        {
            Assert.True(UnityHost.RunUntil(() => Selected<HUD_E_CPFDigit>() != null, 60));
            foreach (var digit in cpf)
            {
                // The CPF may hold digits only. '0' is Menu_Num0, and '1' to '9' count on from
                // Menu_Num1, which takes Menu_Num1 to Menu_Num9 to be consecutive values ('5' is
                // Menu_Num1 + 4).
                Device.Press(digit == '0' ? RewiredActions.Menu_Num0 : RewiredActions.Menu_Num1 + digit - '1');
            }
            Device.Press(RewiredActions.Menu_Menu_Accept);
        }

        // The selected object's component of that type (null when the selection has none).
        public static T Selected<T>() where T : Component
        {
            var selected = UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject;
            // Unity's null check on the selection also takes a destroyed object as none. With no
            // event system yet, the result is null.
            return selected != null ? selected.GetComponent<T>() : null;
        }

        // A Training Manager exercise of the student's teaching plan: the training server gives its .tm file and keeps
        // its parameters' values (the file's); the student logs in, picks it in the teaching plan and accepts its
        // confirmation: it runs in the simulation scene.
        public void StartTmExercise(string path)
        {
            var template = TellaDor.Configuration.ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();
            SocratesServer.Exercises["TM"] = template.Parameters.ToDictionary(p => p.key, p => p.value);
            SocratesServer.Exercises["TM"]["TM_FILEPATH"] = path;
            // The teaching plan's first course is the one started, so this course is picked only
            // when Courses holds no other course before it.
            SocratesServer.Courses.Add(TeachingPlanTests.Course("TM", "Training Manager", TeachingPlanTests.Exercise("TM", template.Title, "1", "-1")));
            StartTeachingPlanExercise();
        }

        // The student logs in, picks the first exercise of the teaching plan's first course and accepts its confirmation:
        // it runs in the simulation scene.
        public void StartTeachingPlanExercise()
        {
            LogIn();
            ConfirmTeachingPlanExercise(0);
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "Confirmation", 60));
            UnityHost.Run(1);
            Device.Press(RewiredActions.Menu_Menu_Accept);
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && SimulationFsm.ActiveStateName == "Exercise", 600));
        }

        // The exercise ends before its time, as its clock ends it at its time (EndExercise to the simulation scene's
        // FSM): its results show, and their accept button brings the product's FSM back to the main menu.
        public void EndExercise()
        {
            SimulationFsm.SendEvent("EndExercise");
            AcceptResults();
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "MainMenu", 60));
        }

        // Once the ended exercise's results show, the user accepts them (their accept button is selected).
        public void AcceptResults()
        {
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "Results", 1200));
            UnityHost.Run(1);
            // The accept press acts on the selection, so the results' accept button must be the
            // one selected.
            Assert.Same(Object.FindObjectOfType<HDES_Results>().AcceptButton, Selected<UnityEngine.UI.Button>());
            Device.Press(RewiredActions.Menu_Menu_Accept);
        }

        // The program quits (its objects destroyed, as at the player's quit), its log read to the end.
        public void Dispose()
        {
            // Reset comes before the handler is removed, so exceptions thrown while the objects
            // are destroyed are recorded and checked too.
            UnityHost.Reset();
            Application.logMessageReceived -= Record;
            // An exception passes when any expected text is part of it; one that repeats is
            // reported once.
            var unexpected = Exceptions.Where(e => !Expected.Any(e.Contains)).Distinct().ToList();
            Assert.True(unexpected.Count == 0, "Exceptions in the log:\n" + string.Join("\n", unexpected));
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            Log.Add(condition);
            // Only LogType.Exception counts. Errors and warnings go to Log alone, and Log keeps
            // the message without its stack trace.
            if (type == LogType.Exception)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
        }
    }
}
