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
    // The results panel that the product's FSM shows once an exercise has ended (host/HudResults.cs): HCOM_Results lists
    // the results parameters of ResultsParameters.xml with the number of the exercise's infractions among their values.
    public class ExerciseResultsTests
    {
        // Behind the checks: in a free practice the truck, on the road at its start (not off-road), leaves it for the
        // field and accelerates twice in neutral; the student ends the exercise: the results list one security and two
        // efficiency errors; a click on the efficiency lists its infraction twice, back returns to the list, accept to
        // the main menu. The panel shown without results lists nothing and says so.
        [Fact]
        public void TheEndedExercisesInfractionsShowInTheResults()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    program.WaitForSpawn();
                    var truck = ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).GetComponent<VPVehicleController>();
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    Assert.Equal(0, infractions.Count(InfractionId.Offroad));
                    // From its spawn point off the road, onto Testland's field.
                    truck.transform.position += new Vector3(20f, 0f, -30f);
                    UnityHost.Run(2);
                    truck.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    for (var i = 0; i < 2; i++)
                    {
                        Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                        UnityHost.Run(60);
                        Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                        UnityHost.Run(12);
                    }
                    program.SimulationFsm.SendEvent("EndExercise");
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "Results", 1200));
                    UnityHost.Run(1);

                    var results = Object.FindObjectOfType<HDES_Results>();
                    Assert.Equal(new[] { ("Seguridad", "1"), ("Eficiencia", "2") }, Rows(results.GridLevel1));
                    Assert.Equal(new Color(0.992f, 0.847f, 0.208f, 1f).ToString(), Row(results.GridLevel1, "Eficiencia").ButtonTitle.color.ToString());
                    Assert.Same(((Button)results.AcceptButton).gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

                    Row(results.GridLevel1, "Eficiencia").OnPointerClick(null);
                    UnityHost.Run(1);
                    Assert.False(results.MenuLevel1.activeSelf);
                    Assert.Equal(new[] { ("Acelerar en vacío", "x2") }, Rows(results.GridLevel2));
                    ((Button)results.BackButton).onClick.Invoke();
                    Assert.True(results.MenuLevel1.activeSelf && !results.MenuLevel2.activeSelf);

                    results.AcceptButton.GetComponent<HFsmEventButton>().OnPointerClick(null);
                    Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "MainMenu", 60));

                    program.Resolve<IGUIService>().ChangeScreen(Host.HudResults.ResultsScreen, null);
                    UnityHost.Run(1);
                    Assert.Empty(Object.FindObjectsOfType<HWID_ResultsParameterHSelectionButton>());
                    Assert.Contains("HCOM_Results Results panel shown without the exercise's results", program.Log);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        private static (string, string)[] Rows(VerticalLayoutGroup grid)
        {
            return grid.GetComponentsInChildren<HWID_ResultsParameterHSelectionButton>().Select(b => (b.ButtonTitle.text, b.SelectionValueLabel.text)).ToArray();
        }

        private static HWID_ResultsParameterHSelectionButton Row(VerticalLayoutGroup grid, string title)
        {
            return grid.GetComponentsInChildren<HWID_ResultsParameterHSelectionButton>().Single(b => b.ButtonTitle.text == title);
        }
    }
}
