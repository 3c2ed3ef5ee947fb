using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Rewired;
using SMKsocratesCOMDLL;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The exercise's infractions between the training server and the simulator: the exercise info's
    // EXERCISE_INFRACTIONS (ExerciseInfoAction puts them in the context as InfractionData), and the infractions that
    // the infraction service notifies during the exercise, which EventHistoryLogger hands to the exercise's result
    // (HistoryLog, EfficiencyHistoryLog for the efficiency ones) and the session end report carries in INFRACTION_ERRORS.
    public class InfractionReportTests
    {
        // Behind the checks: the student picks an exercise of the teaching plan; its infractions reach the context; in the
        // exercise the truck accelerates in neutral (efficiency), tilts and rolls over (security); the report lists
        // them with their ids, times and Spanish texts, the efficiency one as its subtype. An exercise that the server
        // does not know is refused with the error popup and leaves no infractions. A hidden infraction is counted but
        // not in the report; the context forgets the exercise's infractions once it is over.
        [Fact]
        public void BehindTheChecksTheExercisesInfractionsComeFromTheServerAndGoInTheSessionEndReport()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    SocratesServer.Exercises["E1"] = new Dictionary<string, string> { { "SCENARIO", "2" }, { "DAYTIME", "7" }, { "VEHICLE_TYPE", "RIGID_TRUCK" } };
                    SocratesServer.ExerciseInfractions["E1"] = new Dictionary<string, string> { { "062", "Acelerar en vacío" }, { "358", "Vuelco" } };
                    // E9 comes first (index 0) and has no entry in the server's exercises; E1 is
                    // index 1.
                    SocratesServer.Courses.Add(TeachingPlanTests.Course("C1", "Basic driving", TeachingPlanTests.Exercise("E9", "Unknown", "0", "-1"), TeachingPlanTests.Exercise("E1", "Rollover", "0", "-1")));
                    var fsm = program.ProductFsm;
                    var context = program.Resolve<IContextService>();
                    program.LogIn();

                    program.ConfirmTeachingPlanExercise(0);
                    // The unknown exercise ends in the Error state and puts no infractions in the
                    // context.
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Error", 60));
                    Assert.Null(context.ExerciseInfractions);
                    SessionFsmsTests.Press(DIALOG_SIGNAL.ACCEPT);
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));

                    program.ConfirmTeachingPlanExercise(1);
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                    // Each entry of EXERCISE_INFRACTIONS appears as its id and Spanish text, in
                    // the server's order.
                    Assert.Equal(new[] { "062 Acelerar en vacío", "358 Vuelco" }, context.ExerciseInfractions.Select(i => i.Id + " " + i.Description));
                    UnityHost.Run(1);
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    // Loading the simulation scene may take up to 600 frames.
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));

                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var truck = ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).GetComponent<VPVehicleController>();
                    // The engine is marked as running on the bus, so the throttle in neutral
                    // counts as free acceleration (062).
                    truck.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    UnityHost.Run(60);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                    UnityHost.Run(12);
                    // Rolled 70 degrees for 30 frames, the truck gives inclination (222) and
                    // overturn (358), both reported at 00:01.
                    truck.transform.rotation = Quaternion.Euler(0f, 90f, 70f);
                    UnityHost.Run(30);
                    truck.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                    UnityHost.Run(12);
                    // From here infractions are hidden: the second free acceleration is counted
                    // (two), but the report keeps only the first.
                    infractions.SetDisplayInfractions(false);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    UnityHost.Run(60);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                    Assert.Equal(2, infractions.Count(InfractionId.FreeAcceleration));
                    program.EndExercise();

                    var report = XElement.Parse(SocratesServer.Requests.Last(r => r.StartsWith("<SESSION_END_REQUEST>")));
                    var errors = report.Element("EXERCISE_RESULT").Element("INFRACTION_ERRORS").Elements("INFRACTION_ERROR").ToArray();
                    // The xsi:type attribute is absent on the security ones. The string cast then
                    // gives null, which concatenates as empty, hence the trailing space.
                    Assert.Equal(new[] { "062 00:00 Acelerar en vacío EfficiencyHistoryLog", "222 00:01 Inclinación excesiva ", "358 00:01 Vuelco " },
                        errors.Select(e => e.Element("ID").Value + " " + e.Element("TIME").Value + " " + e.Element("BODY").Value + " " + (string)e.Attribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance"))));
                    // Once the exercise ends, the context holds no infractions.
                    Assert.Null(context.ExerciseInfractions);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }
    }
}
