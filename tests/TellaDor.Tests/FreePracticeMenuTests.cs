using System.Linq;
using TellaDor.Host;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The free practice menu behind the checks (host/HudFreePractice.cs builds its prefab): the screen that the main
    // menu's free practice button shows with the free practice's screen data, its parameters' buttons, their
    // description and its accept button.
    public class FreePracticeMenuTests
    {
        // The student in the main menu opens the free practice: a button for each parameter of the exercise, at the
        // exercise's value, the first selected and described; left and right change a value (the values cycle), and the
        // description follows the chosen value and keeps the truck's load position out (the truck's HUD parameters have
        // none); a move up on a parameter's button changes nothing; the selected accept button describes itself and its
        // click starts the exercise with the chosen values.
        [Fact]
        public void TheFreePracticeMenuChoosesDescribesAndAcceptsTheParameters()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                program.LogIn();
                var freePractice = (FreePracticeScreenData)fsm.FsmVariables.GetFsmObject("gLoginResponse").Value;
                program.Resolve<IGUIService>().ChangeScreen(HudFreePractice.FreePracticeScreen, freePractice);
                var buttons = Object.FindObjectsOfType<HWID_ExerciseParameterHSelectionButton>().ToDictionary(b => b.ButtonTitle.text);
                Assert.Equal(22, buttons.Count);
                Assert.Equal(("< scenario_testland >", "< daytime_day >", "< session_time_1800 >"),
                    (buttons["scenario_title"].SelectionValueLabel.text, buttons["daytime_title"].SelectionValueLabel.text, buttons["session_time_title"].SelectionValueLabel.text));
                Assert.Same(buttons["scenario_title"].gameObject, EventSystem.current.currentSelectedGameObject);
                var description = Object.FindObjectOfType<HDES_ExerciseParameters>();
                Assert.Equal(("scenario_testland", "SCENARIO_TESTLAND"), (description.ParamTitle.text, description.DescriptionRowHeaderLabel.text));

                Move(buttons["session_time_title"], MoveDirection.Left);
                Move(buttons["daytime_title"], MoveDirection.Right);
                Assert.Equal(("< session_time_900 >", "< daytime_dusk >", "daytime_dusk", "DUSK"),
                    (buttons["session_time_title"].SelectionValueLabel.text, buttons["daytime_title"].SelectionValueLabel.text, description.ParamTitle.text, description.DayTimeInScene.parameterValue.Value));
                Move(buttons["vehicle_type_title"], MoveDirection.Right);
                Assert.Equal(("vehicle_ramp_truck", "RAMP_TRUCK"), (description.ParamTitle.text, description.VehicleInVehicle.parameterValue.Value));
                Move(buttons["vehicle_type_title"], MoveDirection.Right);
                Move(buttons["vehicle_type_title"], MoveDirection.Up);
                Assert.Equal(("< vehicle_rigid_truck >", "RIGID_TRUCK"), (buttons["vehicle_type_title"].SelectionValueLabel.text, description.VehicleInVehicle.parameterValue.Value));
                Assert.True(description.ChargePositionInVehicle.parameterImage.GetComponent<LayoutElement>().ignoreLayout);

                var accept = ((Button)Object.FindObjectOfType<HDES_FreePracticeMenu>().AcceptButton).GetComponent<HButtonAcceptExerciseAction>();
                EventSystem.current.SetSelectedGameObject(accept.gameObject);
                Assert.Equal(("menu_accept", "menu_confirm"), (description.ParamTitle.text, description.ParamDataButton.GetComponent<Text>().text));
                accept.OnPointerClick(null);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                var parameters = program.Resolve<IContextService>().ModifiedExerciseParameteres;
                Assert.Equal(("DUSK", "900", "RIGID_TRUCK", "Testland"), (parameters["DAYTIME"], parameters["SESSION_TIME"], parameters["VEHICLE_TYPE"], parameters["SCENARIO"]));
                Assert.Same(freePractice.ExerciseConfiguration, program.Resolve<IContextService>().CurrentExerciseConfiguration);
            }
        }

        private static void Move(HWID_ExerciseParameterHSelectionButton button, MoveDirection direction)
        {
            button.OnMove(new AxisEventData(EventSystem.current) { moveDir = direction });
        }
    }
}
