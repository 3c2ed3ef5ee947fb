using System.Linq;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    public class SimulationTests
    {
        // Started as its users start it, the product's FSM stops at the installation licence check's refusal, with its
        // popup; the Training Manager (-Configuration_ProductModel TM) too, its popup shown by its own GUI manager.
        [Fact]
        public void TheProgramStopsAtTheLicenceRefusal()
        {
            // The first start gives no data folder; the second gives its own copy of the TM data,
            // so each run starts from fresh data.
            foreach (var data in new[] { null, TempDataFolder.CopyOfData("TM") })
            {
                // False starts the program as its users do, with the checks; the other tests pass
                // true to start behind them.
                using (var program = new RunningProgram(false, data))
                {
                    var fsm = program.Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>();

                    // The state is first awaited, then held for 60 more frames, so the FSM has to
                    // stay in CheckFailed rather than pass through it.
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "CheckFailed", 60));
                    UnityHost.Run(60);

                    Assert.Equal("CheckFailed", fsm.ActiveStateName);
                    Assert.Contains("TellaDor.PlayMaker.Actions.SystemCheckAction SystemCheck: Wrong installation", program.Log);
                    var popup = Assert.IsType<PopUpData>(fsm.FsmVariables.GetFsmObject("gLoginError").Value);
                    Assert.Contains("no licence", popup.message);
                    Assert.Contains(program.Log, l => l.StartsWith("PseudoSimescarGUIService Popup [DefaultBlockPopupPrefab] ERROR: ") && l.Contains("no licence"));
                    Assert.Contains("no licence", Object.FindObjectOfType<SimplePopup>().messageLabel.text);
                    Assert.DoesNotContain(program.Log, l => l.Contains("NullReferenceException"));
                    // Refused at the check, the program sends nothing to the Socrates server.
                    Assert.Empty(SocratesServer.Requests);
                }
            }
        }

        // Behind the checks: the student logs in, accepts the free practice, the simulation scene's services are
        // initialized in the list's order, the truck is spawned, the exercise runs and ends, and the FSM is back in the menu.
        [Fact]
        public void BehindTheChecksTheFreePracticeRunsInTheSimulationSceneAndEnds()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                Assert.Equal("Exercise", GameObject.Find("STFreePracticeFSM(Clone)").GetComponent<PlayMakerFSM>().ActiveStateName);

                var list = ServicesInitializationList.SceneInitializationOrder;
                // This picks up n from each "(n/m)" initialization line, in the order the lines
                // were logged.
                var initialized = program.Log
                    .Select(l => Regex.Match(l, @"^ServicesLoaderPlugin Initializing service \[.*\] \((\d+)/(\d+)\)$"))
                    .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();
                // The log must show exactly 1..Count, in that order, so a skipped, repeated or
                // reordered service fails here.
                Assert.Equal(Enumerable.Range(1, list.Count), initialized);
                // Each service in the list logs ready exactly once.
                Assert.Equal(list.Count, program.Log.Count(l => Regex.IsMatch(l, @"^ServicesLoaderPlugin Service \[.*\] ready$")));
                var vehicle = ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).transform;
                // Unity's Vector3 == compares approximately, so the truck only has to settle at
                // its spawn point within 60 frames.
                Assert.True(UnityHost.RunUntil(() => vehicle.position == new Vector3(120f, 2f, -45f), 60));
                Assert.Contains(SocratesServer.Requests, r => r.StartsWith("<SESSION_BEGIN_REQUEST>"));

                // After another second (60 frames), the exercise has still not ended by itself.
                UnityHost.Run(60);
                Assert.Equal("Exercise", program.SimulationFsm.ActiveStateName);
                program.EndExercise();

                Assert.Contains(SocratesServer.Requests, r => r.StartsWith("<SESSION_END_REQUEST>"));
                Assert.Contains(program.Log, l => l.StartsWith("OrchestratorFromListDispose Scene Orchestrator"));
                Assert.False(SceneManager.GetSceneByName("SimulationScene").isLoaded);
            }
        }
    }
}
