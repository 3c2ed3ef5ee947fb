using System.Linq;
using TellaDor.Host;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The free practice menu behind the checks (host/HudFreePractice.cs builds its prefab): the screen that the main
    // menu's free practice button shows with the free practice's screen data, its parameters' buttons, their
    // description and its accept button.
    public class FreePracticeMenuTests
    {
        // The student logs in and opens the free practice from the main menu: a button for each parameter of the exercise, at the exercise's
        // value, the first selected and described. With the menu actions: down selects the next button, left and right
        // change a value (the values cycle), and the description follows the chosen value (a vehicle with its image) and
        // keeps the truck's load position out (the truck's HUD parameters have none); up selects the button above and
        // changes no value; the selected accept button describes itself and its accept starts the exercise with the
        // chosen values. Once the exercise has ended (its results accepted), the screen opened again has its 22 buttons at
        // the exercise's values and its description; up from the first selects its cancel button, which brings back the
        // main menu, whose disconnect logs the student out; the student logs in again.
        [Fact]
        public void TheFreePracticeMenuChoosesDescribesAndAcceptsTheParameters()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                program.LogIn();
                // The login's screen data, kept to check that the started exercise runs its
                // configuration object.
                var freePractice = (FreePracticeScreenData)fsm.FsmVariables.GetFsmObject("gLoginResponse").Value;
                program.MainMenuButton(0);
                var buttons = Buttons();
                Assert.Equal(("< scenario_testland >", "< daytime_day >", "< session_time_1800 >"),
                    (buttons["scenario_title"].SelectionValueLabel.text, buttons["daytime_title"].SelectionValueLabel.text, buttons["session_time_title"].SelectionValueLabel.text));
                Assert.Same(buttons["scenario_title"], RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>());
                var description = Object.FindObjectOfType<HDES_ExerciseParameters>();
                Assert.Equal(("scenario_testland", "SCENARIO_TESTLAND"), (description.ParamTitle.text, description.DescriptionRowHeaderLabel.text));

                Select("session_time_title");
                // Left from 1800 s gives 900 s; right from day gives dusk, and the description
                // follows the last value changed.
                Device.Press(RewiredActions.Menu_Menu_Left);
                Select("daytime_title");
                Device.Press(RewiredActions.Menu_Menu_Right);
                Assert.Equal(("< session_time_900 >", "< daytime_dusk >", "daytime_dusk", "DUSK"),
                    (buttons["session_time_title"].SelectionValueLabel.text, buttons["daytime_title"].SelectionValueLabel.text, description.ParamTitle.text, description.DayTimeInScene.parameterValue.Value));
                Select("vehicle_type_title");
                // Right on the vehicle gives the ramp truck, described with its image,
                // GP_RampTruck.
                Device.Press(RewiredActions.Menu_Menu_Right);
                Assert.Equal(("vehicle_ramp_truck", "RAMP_TRUCK", "GP_RampTruck"), (description.ParamTitle.text, description.VehicleInVehicle.parameterValue.Value, description.ParamSprite.sprite?.name));
                // Another right gives the rigid truck; up then selects the button above and leaves
                // that value as it is.
                Device.Press(RewiredActions.Menu_Menu_Right);
                Device.Press(RewiredActions.Menu_Menu_Up);
                Assert.NotSame(buttons["vehicle_type_title"], RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>());
                Assert.Equal(("< vehicle_rigid_truck >", "RIGID_TRUCK"), (buttons["vehicle_type_title"].SelectionValueLabel.text, description.VehicleInVehicle.parameterValue.Value));
                // The load position's image ignores the layout, which keeps it out of the rigid
                // truck's description.
                Assert.True(description.ChargePositionInVehicle.parameterImage.GetComponent<LayoutElement>().ignoreLayout);

                Select(null);
                Assert.Equal(("menu_accept", "menu_confirm"), (description.ParamTitle.text, description.ParamDataButton.GetComponent<Text>().text));
                Device.Press(RewiredActions.Menu_Menu_Accept);
                // The FSM's object is looked for first, so SimulationFsm is read only once it
                // exists; 600 frames allow for the scene's load.
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                var parameters = program.Resolve<IContextService>().ModifiedExerciseParameteres;
                // The chosen values, with the scenario left at Testland.
                Assert.Equal(("DUSK", "900", "RIGID_TRUCK", "Testland"), (parameters["DAYTIME"], parameters["SESSION_TIME"], parameters["VEHICLE_TYPE"], parameters["SCENARIO"]));
                // The context runs the very configuration object of the screen data.
                Assert.Same(freePractice.ExerciseConfiguration, program.Resolve<IContextService>().CurrentExerciseConfiguration);

                program.EndExercise();
                program.MainMenuButton(0);
                UnityHost.Run(1);
                buttons = Buttons();
                // Opened again, the buttons show the exercise's values, not the last choices, and
                // the selection starts at the first button.
                Assert.Equal(("< daytime_day >", "< session_time_1800 >"), (buttons["daytime_title"].SelectionValueLabel.text, buttons["session_time_title"].SelectionValueLabel.text));
                Assert.Same(buttons["scenario_title"], RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>());
                Assert.True(description.gameObject.activeInHierarchy);
                Assert.Equal("scenario_testland", description.ParamTitle.text);

                // Up from the first button selects the cancel button, whose accept brings back the
                // main menu.
                Device.Press(RewiredActions.Menu_Menu_Up);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                // The main menu's disconnect button logs the student out.
                program.MainMenuButton(2);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                program.LogIn();
            }
        }

        // The parameters' buttons on show, by title (22: a title twice would throw).
        private static System.Collections.Generic.Dictionary<string, HWID_ExerciseParameterHSelectionButton> Buttons()
        {
            // ToDictionary throws on a title shown twice.
            var buttons = Object.FindObjectsOfType<HWID_ExerciseParameterHSelectionButton>().ToDictionary(b => b.ButtonTitle.text);
            Assert.Equal(22, buttons.Count);
            return buttons;
        }

        // Moves the selection down (the menu action) to the parameter's button, or to the accept button (title null).
        private static void Select(string title)
        {
            // Stops after 25 presses, more than the 22 buttons and the accept button, so a button
            // never reached ends the loop and fails the check below.
            for (var i = 0; i < 25 && (title == null ? RunningProgram.Selected<HButtonAcceptExerciseAction>() == null
                : RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>()?.ButtonTitle.text != title); i++)
            {
                Device.Press(RewiredActions.Menu_Menu_Down);
            }
            Assert.True(title == null ? RunningProgram.Selected<HButtonAcceptExerciseAction>() != null : RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>()?.ButtonTitle.text == title);
        }
    }
}
