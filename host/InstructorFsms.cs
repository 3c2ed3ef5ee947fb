// The PlayMaker FSMs of the instructor post (PI), built as ProductFsms builds the simulator's (see its header).
//
// The PI's product FSM (the prefab of the PI product's Product_SimulatorFsmPrefabName, "StartSimulator" from
// ProductConfigurator):
//   Start -StartSimulator-> SystemCheck -FINISHED-> CheckSim -CONTINUE-> Sessions    (the same start-up checks)
//   SystemCheck, CheckSim -CHECK_FAILED-> CheckFailed: the refusal's popup; the FSM stops there.
//   Sessions: the network discovery (StartDiscovery) lists the simulators that announce themselves on the session
//   list's screen (InstructorStation); the user picks the one to follow (its button sets its address with
//   INetworkService.SetSimulationAddress) -SelectSimulator->
//   Connect: the discovery stops and the PI joins the simulator as a client (StopDiscovery, StartNetAction)
//   -FINISHED-> Simulation -FINISHED-> InSimulation (the simulation scene loads and takes its exercise from the simulator)
//   InSimulation -BackToMenu-> BackFromSimulation: the simulation scene unloads and the PI leaves the simulator
//   (OrchestratorOnMenuAction, StopNetAction) -FINISHED-> Sessions.
// ErrorHandler's "gOnError": before the checks, Start -> StartError (where the FSM stops); after them, each state ->
// Error, a popup whose ACCEPT leads to BackFromSimulation. The check states take no gOnError.
// The PI's simulation scene FSM: the session (its begin and end at the training server) is the simulator's, so the
// PI only loads, follows and finalizes the exercise (OrchestratorFinalizeExerciseAction tells the simulator that the
// evaluation is finished):
//   LoadExercise -START_EXERCISE-> Exercise (the exercise's clock starts and asks the simulator for its time)
//   -EndExercise-> EndExercise -FINISHED-> Finalize (the clock stops) -FINISHED-> BackToMenu
//   (Exercise -STUDENT_VEHICLE-> the student's dashboard: InstructorDashboard.cs)
// EndExercise is the instructor's, or the simulator's: the scene's SimulatorClosingEvent sends it when the simulator
// ends its exercise (NetworkSessionManager's SimClosingNetSessionSignal).
using HutongGames.PlayMaker;
using TellaDor.PlayMaker.Actions;
using UnityEngine;
using Zenject;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        // The PI's product FSM prefab under its name. Behind the licence checks (a caller in code only), StartSimulator
        // leads to the first state after them.
        public static GameObject InstructorFsmPrefab(string prefabName, bool behindLicenceChecks)
        {
            var fsm = new FsmBuilder();
            StartAndChecks(fsm, behindLicenceChecks, "Sessions");
            fsm.State("Sessions", new FsmStateAction[] { new StartDiscovery(), Hud.ChangeScreen(InstructorStation.SessionsScreen) }, "SelectSimulator", "Connect", "gOnError", "Error");
            fsm.State("Connect", new FsmStateAction[] { new StopDiscovery(), new StartNetAction() }, "FINISHED", "Simulation", "gOnError", "Error");
            fsm.State("Simulation", new FsmStateAction[] { new OrchestratorOnSimulationAction() }, "FINISHED", "InSimulation", "gOnError", "Error");
            fsm.State("InSimulation", new FsmStateAction[0], "BackToMenu", "BackFromSimulation", "gOnError", "Error");
            fsm.State("BackFromSimulation", new FsmStateAction[] { new OrchestratorOnMenuAction(), new StopNetAction() }, "FINISHED", "Sessions", "gOnError", "Error");
            fsm.State("Error", new FsmStateAction[] { Popup(fsm, true, "ACCEPT") }, "ACCEPT", "BackFromSimulation");

            return FsmPrefab(prefabName, fsm.Build(prefabName, "Start"));
        }

        // The PI's simulation scene FSM, which drives the scene orchestrator through the exercise that it follows.
        public static GameObject InstructorSimulationFsm()
        {
            var fsm = new FsmBuilder();
            fsm.State("LoadExercise", new FsmStateAction[] { Action<OrchestratorLoadExerciseAction>(a => a.StartExerciseEvent = Event("START_EXERCISE")) },
                "START_EXERCISE", "Exercise");
            fsm.State("Exercise", new FsmStateAction[] { SimulatorNetwork.ExerciseClock("InitializeExercise"), Hud.ChangeScreen(HudMenuPages.InstructorPanelScreen) }, "EndExercise", "EndExercise", StudentVehicleEvent, "StudentDashboard");
            InstructorDashboardStates(fsm);
            fsm.State("EndExercise", new FsmStateAction[] { new OnExerciseEnd() }, "FINISHED", "Finalize");
            fsm.State("Finalize", new FsmStateAction[] { new OrchestratorFinalizeExerciseAction(), SimulatorNetwork.ExerciseClock("FinalizeExercise"), Hud.HideAllScreens() }, "FINISHED", "BackToMenu");
            BackToMenu(fsm);
            var gameObject = SceneFsm(fsm, "LoadExercise");
            gameObject.AddComponent<StudentVehicleEvent>();
            gameObject.AddComponent<SimulatorClosingEvent>();
            return gameObject;
        }
    }

    // On the PI's simulation scene FSM: the simulator's end of the exercise ends the PI's.
    public class SimulatorClosingEvent : MonoBehaviour
    {
        private SimClosingNetSessionSignal simClosingSignal;

        [Inject]
        public void Construct(SimClosingNetSessionSignal simClosingSignal)
        {
            this.simClosingSignal = simClosingSignal;
            simClosingSignal.Listen(OnSimulatorClosing);
        }

        private void OnSimulatorClosing()
        {
            GetComponent<PlayMakerFSM>().SendEvent("EndExercise");
        }

        private void OnDestroy()
        {
            if (simClosingSignal != null)
            {
                simClosingSignal.Unlisten(OnSimulatorClosing);
            }
        }
    }
}
