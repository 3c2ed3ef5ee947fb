using System.Linq;
using Rewired;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The results panel that the product's FSM shows once an exercise has ended (host/HudResults.cs): HCOM_Results shows
    // the exercise's title and time, and lists the results parameters of ResultsParameters.xml with the number of the
    // exercise's infractions among their values.
    public class ExerciseResultsTests
    {
        // Behind the checks: in a free practice in the rain the truck, on the road at its start (not off-road), leaves it
        // for the field, accelerates twice in neutral and drives at 18 km/h (speed in rain); the student ends the
        // exercise: the results show the exercise's title and the time it lasted (its digits, and the time bar at its
        // share of the session's 30 minutes), and list every infraction that the service counted by category (the
        // security errors, two efficiency errors, no rule's). With the menu actions (the accept button selected first):
        // up to the efficiency, accept lists its infraction twice, accept on the selected back button returns; the
        // security lists the speed in rain; accept goes to the main menu. After the next exercise the results show again
        // with their three parameters. The panel shown without results lists nothing and says so.
        [Fact]
        public void TheEndedExercisesInfractionsShowInTheResults()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("WEATHER_TYPE", "RAINY"));
                    program.WaitForSpawn();
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).GetComponent<VPVehicleController>();
                    Assert.Equal(0, infractions.Count(InfractionId.Offroad));
                    // From its spawn point off the road, onto Testland's field.
                    truck.transform.position += new Vector3(20f, 0f, -30f);
                    UnityHost.Run(2);
                    Assert.Equal(1, infractions.Count(InfractionId.Offroad));
                    truck.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    // Each round holds the throttle at half for 60 frames and releases it for 12,
                    // so the service counts two separate accelerations in neutral, the x2 of the
                    // efficiency's row.
                    for (var i = 0; i < 2; i++)
                    {
                        Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                        UnityHost.Run(60);
                        Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                        UnityHost.Run(12);
                    }
                    truck.data.Set(Channel.Vehicle, VehicleData.GearboxGear, 3);
                    // The bus holds speed in mm/s: 5000 is 18 km/h. The speed goes back to 0
                    // afterwards so no further speed infraction is counted before the results.
                    truck.data.Set(Channel.Vehicle, VehicleData.Speed, 5000);
                    UnityHost.Run(60);
                    truck.data.Set(Channel.Vehicle, VehicleData.Speed, 0);
                    Assert.Equal(1, infractions.Count(InfractionId.SpeedLimitModerateWeather));
                    // Counted before the exercise ends, so the panel is compared with what the
                    // service held at its end. The security count depends on the drive (off-road,
                    // speed in rain and any other), so its row is checked against it rather than
                    // against a fixed number.
                    var counted = new[] { Category.Security, Category.Efficiency, Category.Norma }.Select(c => infractions.Count(c).ToString()).ToArray();
                    program.SimulationFsm.SendEvent("EndExercise");
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "Results", 1200));
                    // One frame more runs before the shown panel is read.
                    UnityHost.Run(1);

                    var results = Object.FindObjectOfType<HDES_Results>();
                    Assert.Equal("free_practice_title", results.TittleText.text);
                    // The seconds are read from the digits' sprite names, e.g. "0" and "7" give 7.
                    var seconds = int.Parse(results.TenSecond.sprite.name + results.UnitSecond.sprite.name);
                    Assert.Equal(("0", "0"), (results.TenMinute.sprite.name, results.UnitMinute.sprite.name));
                    Assert.InRange(seconds, 2, 10);
                    // The time bar is the share of the session's 1800 s: 7 s fill it to 7 / 1800,
                    // about 0.0039, which gives 7 back.
                    Assert.Equal(seconds, (int)(results.TimeBar.fillAmount * 1800f));
                    Assert.Equal(new[] { ("Seguridad", counted[0]), ("Eficiencia", "2"), ("Normas", "0") }, Rows(results.GridLevel1));
                    Assert.Equal(new[] { "2", "0" }, counted.Skip(1));
                    Assert.Equal(new Color(0.992f, 0.847f, 0.208f, 1f).ToString(), Row(results.GridLevel1, "Eficiencia").ButtonTitle.color.ToString());
                    Assert.Same(results.AcceptButton, RunningProgram.Selected<Button>());

                    // From the accept button, two ups reach the efficiency row: the accept is
                    // below Normas, which is below Eficiencia.
                    Device.Press(RewiredActions.Menu_Menu_Up);
                    Device.Press(RewiredActions.Menu_Menu_Up);
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.False(results.MenuLevel1.activeSelf);
                    Assert.Equal(new[] { ("Acelerar en vacío", "x2") }, Rows(results.GridLevel2));
                    // The selected back button's accept returns to the first level.
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.True(results.MenuLevel1.activeSelf && !results.MenuLevel2.activeSelf);
                    // From the accept button, three ups reach the security row.
                    Device.Press(RewiredActions.Menu_Menu_Up);
                    Device.Press(RewiredActions.Menu_Menu_Up);
                    Device.Press(RewiredActions.Menu_Menu_Up);
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.Contains(("Exceso de velocidad con lluvia", "x1"), Rows(results.GridLevel2));
                    // The first accept returns from the security's list, the second accepts the
                    // results.
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu", 60));

                    // An exercise with the default values, ended at once: the panel is filled
                    // again with its three rows and no efficiency or rule infractions.
                    program.StartFreePractice();
                    program.SimulationFsm.SendEvent("EndExercise");
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "Results", 1200));
                    UnityHost.Run(1);
                    Assert.Equal(new[] { "Seguridad", "Eficiencia", "Normas" }, Rows(results.GridLevel1).Select(r => r.Item1));
                    Assert.Equal(("0", "0"), (Row(results.GridLevel1, "Eficiencia").SelectionValueLabel.text, Row(results.GridLevel1, "Normas").SelectionValueLabel.text));
                    program.AcceptResults();
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu", 60));

                    // The results screen shown with no data, as the panel's log line then reports.
                    program.Resolve<IGUIService>().ChangeScreen(Host.HudResults.ResultsScreen, null);
                    UnityHost.Run(1);
                    Assert.Empty(Object.FindObjectsOfType<HWID_ResultsParameterHSelectionButton>());
                    Assert.Contains("HCOM_Results Results panel shown without the exercise's results", program.Log);
                }
                finally
                {
                    // Rewired's input is reset even when a check fails, so the device's throttle
                    // and presses do not carry into the next test.
                    ReInput.Reset();
                }
            }
        }

        /// <summary>
        /// Each row of the grid as its title and value, in the grid's order.
        /// </summary>
        private static (string, string)[] Rows(VerticalLayoutGroup grid)
        {
            return grid.GetComponentsInChildren<HWID_ResultsParameterHSelectionButton>().Select(b => (b.ButtonTitle.text, b.SelectionValueLabel.text)).ToArray();
        }

        private static HWID_ResultsParameterHSelectionButton Row(VerticalLayoutGroup grid, string title)
        {
            // Single throws if no row or more than one row has the title.
            return grid.GetComponentsInChildren<HWID_ResultsParameterHSelectionButton>().Single(b => b.ButtonTitle.text == title);
        }
    }
}
