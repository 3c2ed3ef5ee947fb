using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TellaDor.Tests
{
    // Error reporting: an error that the program raises (ErrorHandler.RaiseError) is looked up in error_codes.xml
    // (ErrorResolver), shown by the product FSM's error popup and logged to the maker's server (SMKCOM.LOG).
    public class ErrorTests
    {
        // Behind the checks, a free practice on a scenery that this installation lacks: the scene orchestrator's scenes
        // loader raises 43.3, which the file describes (its reason in the popup, one button: it does not interrupt);
        // its accept leaves the simulation scene for the main menu. A second such exercise shows its own scenery. An
        // exercise without scenery raises 30.1, which the file lacks: the default description, with the reason.
        [Fact]
        public void BehindTheChecksAnExerciseOnAMissingSceneryShowsItsErrorAndGoesBackToTheMenu()
        {
            // The program runs with its product FSM; the errors below are raised only after the
            // login.
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                program.LogIn();

                var first = AcceptOn(program, fsm, "Nowhere");
                Assert.Equal(("Error", 1), (first.title, first.buttons));
                Assert.Equal("Código de error [43.3] \n No scenes for the scenery [Nowhere] \n ScenesLoaderPlugin: the exercise's scenery has no scenes in this installation.", first.message);
                Assert.Contains("PseudoSimescarGUIService Popup [DefaultBlockPopupPrefab] Error: " + first.message, program.Log);
                // Single: the first error is the only thing logged to the server so far, and its
                // fields are split on ';'.
                var logged = SocratesServer.Logs.Single().Split(';');
                // Field 2 is the kind, field 3 is the popup's message and field 5 is the code's
                // major part: 43.3 is logged as 43.
                Assert.Equal(("Exception", first.message, "43"), (logged[2], logged[3], logged[5]));
                SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                // The accept leaves the error state for the main menu within 120 frames, and the
                // simulation scene is unloaded by then.
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 120));
                Assert.False(SceneManager.GetSceneByName("SimulationScene").isLoaded);

                Assert.Contains("No scenes for the scenery [Elsewhere]", AcceptOn(program, fsm, "Elsewhere").message);
                SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 120));

                var unknown = AcceptOn(program, fsm, string.Empty);
                Assert.Equal("Código de error [30.1] \n Error description not found in errors file \n The exercise has no scenery", unknown.message);
                Assert.Equal(1, unknown.buttons);
                // There is one server log per error: the two 43.3 ones and the 30.1 one. An error
                // that the file lacks is logged too.
                Assert.Equal(3, SocratesServer.Logs.Count);
            }
        }

        // What the free practice screen's accept does with the scenery chosen; returns the popup of the error it leads to.
        private static PopUpData AcceptOn(RunningProgram program, PlayMakerFSM fsm, string scenery)
        {
            program.AcceptFreePractice(("SCENARIO", scenery));
            // The scene loading gets up to 600 frames to fail. The popup's data is the FSM's
            // gLoginError variable.
            Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 600));
            return (PopUpData)fsm.FsmVariables.GetFsmObject("gLoginError").Value;
        }
    }
}
