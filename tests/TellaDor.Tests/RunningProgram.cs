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
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The program started as the host starts it (as StartTests does), its log recorded until disposed.
    internal sealed class RunningProgram : IDisposable
    {
        public readonly List<string> Log = new List<string>();

        // setUp runs after the host's start, before the first frame (what the player's build settings and assets hold).
        public RunningProgram(bool behindLicenceChecks = false, string dataPath = null, Action setUp = null)
        {
            // The training server forgets the student that an earlier program logged in, who would stop this one's
            // InitialLogin.
            SocratesServer.Reset();
            UnityHost.Reset();
            Application.logMessageReceived += Record;
            try
            {
                TellaDorHost.Start(dataPath ?? TellaDorHost.FindDataFolder(), behindLicenceChecks);
                setUp?.Invoke();
                Assert.True(UnityHost.RunUntil(() => Log.Any(l => l.Contains(": event StartSimulator") || l.Contains(": event StartTMSimulator")), 600));
            }
            catch
            {
                Dispose();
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
            get { return Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "SimulationScene").Container; }
        }

        // The simulation scene's FSM, while it is loaded.
        public PlayMakerFSM SimulationFsm
        {
            get { return GameObject.Find("SimulationFSM").GetComponent<PlayMakerFSM>(); }
        }

        // Behind the checks, as a user does it: the student logs in (what the login screen does) if none is, then
        // accepts the free practice with the given parameters changed (what its screen's accept button does); returns
        // when the exercise runs in the simulation scene.
        public void StartFreePractice(params (string Key, string Value)[] changed)
        {
            var fsm = ProductFsm;
            var context = Resolve<IContextService>();
            LogIn();
            var freePractice = (FreePracticeScreenData)fsm.FsmVariables.GetFsmObject("gLoginResponse").Value;
            var parameters = freePractice.ExerciseConfiguration.ExerciseTemplate.Parameters.ToDictionary(p => p.key, p => p.value);
            foreach (var parameter in changed)
            {
                parameters[parameter.Key] = parameter.Value;
            }
            context.CurrentExerciseConfiguration = freePractice.ExerciseConfiguration;
            context.ValidateParameters(parameters);
            fsm.SendEvent("AcceptExercise");
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && SimulationFsm.ActiveStateName == "Exercise", 600));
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
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen" || fsm.ActiveStateName == "MainMenu", 60));
            if (fsm.ActiveStateName == "LoginScreen")
            {
                Resolve<IContextService>().CurrentStudent.CPF = "12345678901";
                fsm.SendEvent("Login");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
            }
        }

        // The student picks a Training Manager .tm file in the main menu (SelectTMExercise) and accepts it on its
        // confirmation: its exercise runs in the simulation scene.
        public void StartTmExercise(string path)
        {
            var fsm = ProductFsm;
            LogIn();
            Resolve<IContextService>().SetVariableValue("TMFilePath", path);
            fsm.SendEvent("SelectTMExercise");
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
            fsm.SendEvent("AcceptExercise");
            Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && SimulationFsm.ActiveStateName == "Exercise", 600));
        }

        // What the pause menu's end button sends: the exercise ends, its results show, and their accept button brings
        // the product's FSM back to the main menu.
        public void EndExercise()
        {
            SimulationFsm.SendEvent("EndExercise");
            AcceptResults();
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "MainMenu", 60));
        }

        // Once the ended exercise's results show, the user presses their accept button.
        public void AcceptResults()
        {
            Assert.True(UnityHost.RunUntil(() => ProductFsm.ActiveStateName == "Results", 1200));
            UnityHost.Run(1);
            Object.FindObjectOfType<HDES_Results>().AcceptButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            Log.Add(condition);
        }
    }
}
