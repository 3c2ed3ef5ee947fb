using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SMKsocratesCOMDLL;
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
    // The teaching plan behind the checks (host/HudTeachingPlan.cs builds its prefabs): the screen that the main menu's
    // teaching plan button shows with the login's screen data, its courses' and exercises' buttons, the confirmation
    // and its accept button.
    public class TeachingPlanTests
    {
        // A student without a teaching plan opens it from the main menu: no button, an error in the log; its back button
        // (clicked) brings the main menu back. Once the server gives the
        // student two courses, they and their exercises are listed (the type's icon and the passed or failed mark of
        // each), the first course selected; with the menu actions the student goes down to a course and accepts it,
        // then to one of its exercises: the confirmation shows them, and its accept asks the server for that exercise,
        // whose confirmation follows and starts it. After the exercise the teaching plan shows the same buttons again,
        // and the same choice shows the confirmation and the exercise's confirmation again, with their rows once; below the
        // last exercise its back button brings the main menu back.
        [Fact]
        public void TheStudentChoosesAndConfirmsACourseAndExerciseOfTheTeachingPlan()
        {
            using (var program = new RunningProgram(true))
            {
                var fsm = program.ProductFsm;
                program.LogIn();
                program.MainMenuButton(1);
                Assert.Equal("TeachingPlan", fsm.ActiveStateName);
                Assert.Empty(Object.FindObjectsOfType<HButtonCourseAction>());
                // With no courses the screen builds no course buttons and logs this instead.
                Assert.Contains(program.Log, l => l.Contains("Teaching plan shown without the student's courses"));
                // Passing null event data to the back button's click stands in for a pointer
                // click.
                Object.FindObjectOfType<HDES_ExercisesTeachingPlan>().BackButton.GetComponent<HFsmEventButton>().OnPointerClick(null);

                // The courses are added after the first login, so the student logs in again below
                // before the plan can list them.
                SocratesServer.Courses.Add(Course("C1", "Basic driving", Exercise("E1", "Start on a slope", "0", "1"), Exercise("E2", "Parking", "1", "-1")));
                SocratesServer.Courses.Add(Course("C2", "Motorway", Exercise("E3", "Overtaking", "1", "0")));
                // E3's exercise info, which the server answers with when the confirmation asks for
                // E3.
                SocratesServer.Exercises["E3"] = new Dictionary<string, string> { { "SCENARIO", "9" }, { "DAYTIME", "7" }, { "VEHICLE_TYPE", "RIGID_TRUCK" } };
                program.MainMenuButton(2);
                program.LogIn();
                // Confirmation rows counted on the first show; the second show must show the same
                // number, so rows are never added twice.
                int rows = 0;
                for (var show = 0; show < 2; show++)
                {
                    program.MainMenuButton(1);
                    UnityHost.Run(1);
                    // ToDictionary throws on a repeated title, so a button built twice fails the
                    // test here.
                    var courses = Object.FindObjectsOfType<HButtonCourseAction>().ToDictionary(b => b.ButtonTitle.text);
                    var exercises = Object.FindObjectsOfType<HButtonExerciseAction>().ToDictionary(b => b.ButtonTitle.text);
                    Assert.Equal(new[] { "Basic driving", "Motorway" }, courses.Keys.OrderBy(k => k));
                    Assert.Same(courses["Basic driving"], RunningProgram.Selected<HButtonCourseAction>());
                    Assert.Equal(new[] { "Overtaking", "Parking", "Start on a slope" }, exercises.Keys.OrderBy(k => k));
                    // Type "0" hides the type icon; calification "1" shows the passed mark, "0"
                    // the failed mark, "-1" neither. For example, Overtaking (type "1",
                    // calification "0") gives (true, false, true).
                    Assert.Equal(new[] { (false, true, false), (true, false, false), (true, false, true) },
                        new[] { "Start on a slope", "Parking", "Overtaking" }.Select(e => Marks(exercises[e])));

                    // Three presses move the selection from Basic driving down to Motorway.
                    for (var down = 0; down < 3; down++)
                    {
                        Device.Press(RewiredActions.Menu_Menu_Down);
                    }
                    Assert.Same(courses["Motorway"], RunningProgram.Selected<HButtonCourseAction>());
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Device.Press(RewiredActions.Menu_Menu_Down);
                    Assert.Same(exercises["Overtaking"], RunningProgram.Selected<HButtonExerciseAction>());
                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "TeachingPlanConfirm", 60));
                    UnityHost.Run(1);
                    var confirm = Object.FindObjectOfType<HDES_TeachingPlanConfirm>();
                    Assert.Equal(("Motorway", "Overtaking", "Overtaking description"), (confirm.courseText.text, confirm.exerciseText.text, confirm.descriptionText.text));
                    // The accept button holds the selection, so the next Accept press confirms.
                    Assert.Same(confirm.acceptSelectable, RunningProgram.Selected<Button>());

                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "Confirmation", 60));
                    // The latest request, so on the second show it is the one just sent.
                    var request = XDocument.Parse(SocratesServer.Requests.Last(r => r.Contains("EXERCISE_INFO_REQUEST"))).Root;
                    Assert.Equal("E3", request.Element("EXERCISE_ID").Value);
                    Assert.Equal("E3", program.Resolve<IContextService>().GetVariableValue<string>("ExerciseID"));
                    UnityHost.Run(1);
                    var shownRows = Object.FindObjectsOfType<HDES_InfoParam>().Length;
                    Assert.Equal(show == 0 ? shownRows : rows, shownRows);
                    rows = shownRows;

                    Device.Press(RewiredActions.Menu_Menu_Accept);
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                    program.EndExercise();
                }
                program.MainMenuButton(1);
                // Five presses go past the last exercise to the back button.
                for (var down = 0; down < 5; down++)
                {
                    Device.Press(RewiredActions.Menu_Menu_Down);
                }
                Device.Press(RewiredActions.Menu_Menu_Accept);
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "MainMenu", 60));
            }
        }

        // A Training Manager exercise of the teaching plan (the server gives its .tm file) whose parameters have several
        // values, not scheduled: once confirmed, the free practice's menu shows its parameters; the student changes one
        // and accepts it, and the exercise runs with them.
        [Fact]
        public void TheStudentChoosesTheValuesOfATeachingPlansTrainingManagerExercise()
        {
            // The free practice's parameters with their values, as the editor saves them.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Yard.tm");
            var freePractice = XElement.Load(Path.Combine(TellaDorHost.FindDataFolder(), "configuration", "data", "ExercisesTemplates", "FreePractice.plain.xml"));
            // A parameter with value elements keeps them; one with only a value attribute gets
            // that value as its single value element.
            new XElement("ExercisesDB", new XElement("ExerciseTemplate", new XAttribute("id", "Yard"), new XAttribute("title", "Yard"),
                new XElement("Parameters", freePractice.Descendants("parameter").Select(p => new XElement("parameter", new XAttribute("key", p.Attribute("key").Value),
                    p.Elements("value").Any() ? p.Elements("value") : new[] { new XElement("value", p.Attribute("value").Value) }))))).Save(path);
            using (var program = new RunningProgram(true))
            {
                SocratesServer.Courses.Add(Course("C1", "Yard", Exercise("T1", "Parking", "1", "-1")));
                // TM_FILEPATH makes this a Training Manager exercise read from the file written
                // above.
                SocratesServer.Exercises["T1"] = new Dictionary<string, string> { { "TM_FILEPATH", path }, { "SCENARIO", "2" } };
                program.LogIn();
                program.ConfirmTeachingPlanExercise(0);
                // Several values per parameter and no schedule lead to the free practice's
                // Configuration menu, not straight to the exercise.
                Assert.True(UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "Configuration", 60));

                UnityHost.Run(1);
                var daytime = Object.FindObjectsOfType<HWID_ExerciseParameterHSelectionButton>().Single(b => b.ButtonTitle.text == "daytime_title");
                while (RunningProgram.Selected<HWID_ExerciseParameterHSelectionButton>() != daytime)
                {
                    Device.Press(RewiredActions.Menu_Menu_Down);
                }
                // One step right changes the daytime's value; the context then reads DUSK for
                // DAYTIME.
                Device.Press(RewiredActions.Menu_Menu_Right);
                Object.FindObjectOfType<HButtonAcceptExerciseAction>().OnPointerClick(null);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("SimulationFSM") != null && program.SimulationFsm.ActiveStateName == "Exercise", 600));
                var context = program.Resolve<IContextService>();
                Assert.Equal(("Yard", "DUSK"), (context.CurrentExerciseConfiguration.ExerciseTemplate.Id, context.ModifiedExerciseParameteres["DAYTIME"]));
            }
        }

        /// <summary>
        /// Each description is the name plus " description", which the confirmation's description
        /// text is expected to show.
        /// </summary>
        internal static XElement Course(string id, string name, params XElement[] exercises)
        {
            return new XElement("COURSE", new XElement("COURSE_ID", id), new XElement("COURSE_NAME", name), new XElement("COURSE_DESCRIPTION", name + " description"),
                new XElement("EXERCISES", exercises));
        }

        internal static XElement Exercise(string id, string name, string type, string calification)
        {
            return new XElement("EXERCISE", new XElement("EXERCISE_ID", id), new XElement("EXERCISE_NAME", name), new XElement("EXERCISE_DESCRIPTION", name + " description"),
                new XElement("EXERCISE_TYPE", type), new XElement("EXERCISE_CALIFICATION", calification));
        }

        // The exercise button's type icon and its passed and failed marks.
        private static (bool, bool, bool) Marks(HButtonExerciseAction button)
        {
            // exerciseData is a private field read by reflection; renaming it breaks this helper
            // at run time.
            var data = (ExerciseInfo)typeof(HButtonExerciseAction).GetField("exerciseData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(button);
            return (data.Type.enabled, data.PassedCalification.enabled, data.NoPassedCalification.enabled);
        }
    }
}
