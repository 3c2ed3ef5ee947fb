using System.Collections.Generic;
using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The menu pages of the exercise's choice behind the checks (host/HudMenuPages.cs builds their prefabs): the screens
    // that the product's FSM shows and their components (paired with their descriptors by DescriptorsToHandler).
    public class HudMenuPagesTests
    {
        // The student's scheduled exercise (the training server's codes) goes to its confirmation at the login: the
        // confirmation screen shows the scenery's and the vehicle's parameters with their values, and hides those that
        // the exercise cannot have (the traffic that the server set on Testland, a scenery without traffic); its accept
        // button starts the exercise with them.
        [Fact]
        public void TheScheduledExercisesConfirmationShowsItsParametersAndItsAcceptStartsIt()
        {
            using (var program = new RunningProgram(true))
            {
                SocratesServer.Exercises["S1"] = new Dictionary<string, string>
                {
                    { "SCENARIO", "9" }, { "DAYTIME", "19" }, { "WEATHER_TYPE", "1" }, { "VEHICLE_TYPE", "RIGID_TRUCK" }, { "TRANSMISSION_TYPE", "2" }, { "WEIGHT_CHARGE", "50" }
                };
                SocratesServer.Schedules["12345678901"] = "S1";
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                program.Resolve<IContextService>().CurrentStudent.CPF = "12345678901";
                fsm.SendEvent("Login");
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                var confirm = Object.FindObjectOfType<HDES_ExerciseConfirm>();
                var scenery = Rows(confirm.gridScenaryParameters);
                Assert.Equal(("scenario_testland", "daytime_dusk", "weather_type_rainy"), (scenery["scenario_title"], scenery["daytime_title"], scenery["weather_type_title"]));
                Assert.False(scenery.ContainsKey("traffic_intensity_title"));
                Assert.Equal(0.66f, float.Parse(program.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"], System.Globalization.CultureInfo.InvariantCulture));
                var vehicle = Rows(confirm.gridVehicleParameters);
                Assert.Equal(("vehicle_rigid_truck", "transmission_type_automatic"), (vehicle["vehicle_type_title"], vehicle["transmission_type_title"]));

                confirm.acceptButton.GetComponent<HButtonAcceptExerciseAction>().OnPointerClick(null);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                Assert.Equal("DUSK", program.Resolve<IContextService>().ModifiedExerciseParameteres["DAYTIME"]);
            }
        }

        // The shown rows of a confirmation grid: each parameter's title and value.
        private static Dictionary<string, string> Rows(VerticalLayoutGroup grid)
        {
            return grid.GetComponentsInChildren<HDES_InfoParam>().Where(r => r.gameObject.activeSelf)
                .ToDictionary(r => r.m_Title.text, r => r.transform.Find("Value").GetComponent<Text>().text);
        }
    }
}
