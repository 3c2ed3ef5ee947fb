using System.Collections.Generic;
using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.Configuration;
using TellaDor.Host;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The menu pages of the exercise's choice behind the checks (host/HudMenuPages.cs builds their prefabs): the screens
    // that the product's FSM shows and their components (paired with their descriptors by DescriptorsToHandler).
    public class HudMenuPagesTests
    {
        // The student's scheduled exercise (the training server's codes) goes to its confirmation at the login (the CPF
        // typed with the menu actions): the confirmation screen shows the scenery's and the vehicle's parameters with
        // their values, and hides those that the exercise cannot have (the traffic that the server set on Testland, a
        // scenery without traffic); its accept (the selected button) starts the exercise with them. Once it has ended,
        // the exercise that the server scheduled next shows on the same screen, each row once; after that one, an exercise
        // whose scenario the simulator's parameters do not list (the server's 0, the MountainPass) shows it as "-".
        [Fact]
        public void TheScheduledExercisesConfirmationShowsItsParametersAndItsAcceptStartsIt()
        {
            using (var program = new RunningProgram(true))
            {
                // The training server's codes: the confirmation shows them as Testland, dusk, rain
                // and automatic.
                SocratesServer.Exercises["S1"] = new Dictionary<string, string>
                {
                    { "SCENARIO", "9" }, { "DAYTIME", "19" }, { "WEATHER_TYPE", "1" }, { "VEHICLE_TYPE", "RIGID_TRUCK" }, { "TRANSMISSION_TYPE", "2" }, { "WEIGHT_CHARGE", "50" }
                };
                // Scheduled for the CPF that the login enters.
                SocratesServer.Schedules["12345678901"] = "S1";
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
                program.EnterCpf();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                var confirm = Object.FindObjectOfType<HDES_ExerciseConfirm>();
                var scenery = Rows(confirm.gridScenaryParameters);
                Assert.Equal(("scenario_testland", "daytime_dusk", "weather_type_rainy"), (scenery["scenario_title"], scenery["daytime_title"], scenery["weather_type_title"]));
                // Hidden though the original parameters hold a traffic intensity of 0.66, parsed
                // culture-free since it is written with a point.
                Assert.False(scenery.ContainsKey("traffic_intensity_title"));
                Assert.Equal(0.66f, float.Parse(program.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"], System.Globalization.CultureInfo.InvariantCulture));
                var vehicle = Rows(confirm.gridVehicleParameters);
                Assert.Equal(("vehicle_rigid_truck", "transmission_type_automatic"), (vehicle["vehicle_type_title"], vehicle["transmission_type_title"]));

                // The accept button is a GameObject, so it is compared with the selected
                // component's object.
                Assert.Same(confirm.acceptButton, RunningProgram.Selected<HButtonAcceptExerciseAction>().gameObject);
                Device.Press(RewiredActions.Menu_Menu_Accept);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                Assert.Equal("DUSK", program.Resolve<IContextService>().ModifiedExerciseParameteres["DAYTIME"]);

                // S2 differs from S1 only in its daytime, and is scheduled before S1 ends so the
                // confirmation that follows shows it.
                SocratesServer.Exercises["S2"] = new Dictionary<string, string>(SocratesServer.Exercises["S1"]) { ["DAYTIME"] = "7" };
                SocratesServer.Schedules["12345678901"] = "S2";
                program.SimulationFsm.SendEvent("EndExercise");
                program.AcceptResults();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                UnityHost.Run(1);
                // The screen is reused: the same rows, each once, with only the daytime changed.
                Assert.Equal(scenery.Keys, Rows(confirm.gridScenaryParameters).Keys);
                Assert.Equal(vehicle, Rows(confirm.gridVehicleParameters));
                Assert.Equal("daytime_dawn", Rows(confirm.gridScenaryParameters)["daytime_title"]);

                // Scheduled before S2's accept starts it, so S3 is what follows it.
                SocratesServer.Exercises["S3"] = new Dictionary<string, string>(SocratesServer.Exercises["S1"]) { ["SCENARIO"] = "0" };
                SocratesServer.Schedules["12345678901"] = "S3";
                Device.Press(RewiredActions.Menu_Menu_Accept);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                program.SimulationFsm.SendEvent("EndExercise");
                program.AcceptResults();
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                UnityHost.Run(1);
                // The server's scenario 0 is not among the simulator's scenarios, so its value
                // shows as "-".
                Assert.Equal("-", Rows(confirm.gridScenaryParameters)["scenario_title"]);
            }
        }

        // The instructor post follows a simulator's exercise (this test plays the simulator over loopback, as
        // InstructorTests does) and shows its control panel: the environment's category opens its options, which show
        // the scene's daytime and weather (the free practice's day and sun) and offer only the product's weathers; the
        // obstacles' distance starts at 50 m (difficult), the distances that the simulator broadcasts press their
        // toggle (100 m, easy; 30 m, immediate), one it has no toggle for (70 m) changes none.
        [Fact]
        public void TheInstructorsControlPanelShowsTheEnvironmentAndTheSimulatorsObstacleDistance()
        {
            // The port is taken before the program starts.
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, InstructorTests.InstructorData()))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                    // Stays -1 until the post's request arrives; the handler keeps its connection
                    // for the distance messages below.
                    var connection = -1;
                    Assert.True(NetworkServer.Listen(port));
                    // Answers the post's request with the free practice's template under id 7 and
                    // the template's default values.
                    NetworkServer.RegisterHandler((short)NetMessageType.EXERCISE_PARAMETERS_REQUEST, request =>
                    {
                        connection = request.conn.connectionId;
                        var template = configuration.ExerciseTemplatesDB["FreePractice"];
                        NetworkServer.SendToClient(connection, (short)NetMessageType.EXERCISE_PARAMETERS,
                            new ExerciseParametersNetMessage(new ExerciseConfiguration(template) { Id = "7" }, template.Parameters.ToDictionary(p => p.key, p => p.value)));
                    });
                    var fsm = GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>();
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Sessions", 60));
                    InstructorTests.PickSimulator(program, port);
                    Assert.True(NetworkTests.RunUntil(() => GameObject.Find(ProductFsms.SimulationFsmName) != null
                        && GameObject.Find(ProductFsms.SimulationFsmName).GetComponent<PlayMakerFSM>().ActiveStateName == "Exercise"));

                    var environment = Object.FindObjectOfType<HDES_PI_Environment>();
                    var options = environment.CategoryComponent.CategoryOptions[0];
                    // The options stay closed until the category's button is clicked.
                    Assert.False(options.activeSelf);
                    environment.CategoryComponent.CategoryButton.onClick.Invoke();
                    Assert.True(options.activeSelf);
                    Assert.Equal(new[] { "Day", "SUNNY" }, options.GetComponentsInChildren<Toggle>().Where(t => t.isOn).Select(t => t.name));
                    // Frozen, hail and snow are not the product's weathers, so their buttons are
                    // hidden.
                    Assert.Equal(new[] { "SUNNY", "CLOUDY", "RAINY" }, new[] { environment.SunnyButton, environment.CloudyButton, environment.RainyButton, environment.FrozenButton, environment.HailButton, environment.SnowButton }
                        .Where(w => w.component.gameObject.activeInHierarchy).Select(w => w.weather.ToString()));
                    var panel = Object.FindObjectOfType<HDES_PI_DistanceObstacles>();
                    Assert.Equal("DifficultPressed", Pressed(panel));
                    // 70 m has no toggle, so Easy stays pressed from the 100 m before it.
                    foreach (var (distance, pressed) in new[] { (100f, "EasyPressed"), (70f, "EasyPressed"), (30f, "ImmediatePressed") })
                    {
                        NetworkServer.SendToClient(connection, (short)NetMessageType.PI_SPAWNDISTANCE, new CrossingSpawnDistanceNetMessage(distance));
                        Assert.True(NetworkTests.RunUntil(() => Pressed(panel) == pressed));
                        // Ten more frames check that the pressed toggle holds.
                        UnityHost.Run(10);
                        Assert.Equal(pressed, Pressed(panel));
                    }
                }
                finally
                {
                    // Stopped even when a check fails, so the port and the server are free for the
                    // next tests.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The toggle of the distance panel that shows its pressed sprite.
        private static string Pressed(HDES_PI_DistanceObstacles panel)
        {
            // The names of the toggles whose sprite ends in Pressed.
            var pressed = new[] { panel.immediateDistanceButton, panel.difficultDistanceButton, panel.easyDistanceButton }
                .Select(t => ((Image)t.targetGraphic).sprite).Where(s => s != null && s.name.EndsWith("Pressed")).Select(s => s.name).ToList();
            // Several are joined with commas and none gives an empty string, so a failed check
            // shows what was pressed.
            return pressed.Count == 1 ? pressed[0] : string.Join(",", pressed);
        }

        // The shown rows of a confirmation grid: each parameter's title and value.
        private static Dictionary<string, string> Rows(VerticalLayoutGroup grid)
        {
            // Only active rows count; ToDictionary throws on a title shown twice, so each row must
            // show once.
            return grid.GetComponentsInChildren<HDES_InfoParam>().Where(r => r.gameObject.activeSelf)
                .ToDictionary(r => r.m_Title.text, r => r.transform.Find("Value").GetComponent<Text>().text);
        }
    }
}
