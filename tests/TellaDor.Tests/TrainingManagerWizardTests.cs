using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HutongGames.PlayMaker;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Device = TellaDor.Tests.InputTests.Device;

namespace TellaDor.Tests
{
    // The Training Manager (product TM) behind the checks: the exercise's items through the editor's managers, saved to
    // a .tm file and loaded back; the configuration wizard's pages, which write the exercise.
    public class TrainingManagerWizardTests
    {
        // Starts the Training Manager behind the checks in a temporary working folder (the editor saves under
        // ./TrainingManager), with the training server's infraction catalogue for the product ST (Product_Id 1), and
        // runs body once the FSM shows the configuration menu.
        internal static void WithConfigMenu(System.Action<RunningProgram, TrainingManagerEditorGlobalService, GameObject> body)
        {
            var data = TempDataFolder.CopyOfData("TM");
            var workingFolder = Directory.GetCurrentDirectory();
            // The editor saves under ./TrainingManager, so each run gets a temporary working
            // folder, put back in the finally.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            try
            {
                using (var program = new RunningProgram(true, data))
                {
                    // The training server's infraction catalogue, keyed by product id "1"; its
                    // order is the order of the editor's list and of the wizard's dropdowns.
                    SocratesServer.ProductInfractions["1"] = new Dictionary<string, string> { { "101", "Exceso de velocidad" }, { "102", "No usar el intermitente" }, { "103", "Invadir el carril bus" } };
                    Assert.True(UnityHost.RunUntil(() => GameObject.Find(TrainingManagerEditor.ConfigMenuName) != null, 600));
                    // The menu found must be the one shown by the simulator FSM's ConfigMenu
                    // state.
                    Assert.Equal("ConfigMenu", GameObject.Find("TMSimulatorFSM(Clone)").GetComponent<PlayMakerFSM>().ActiveStateName);
                    body(program, (TrainingManagerEditorGlobalService)program.Resolve<ITrainingManagerEditorGlobalService>(), GameObject.Find(TrainingManagerEditor.ConfigMenuName));
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // The item managers create, change and delete LogSim assets, pallets, spawn points, triggers, goals and
        // infractions of a new exercise (the start page's button); the .tm file that the save button writes loads back
        // the same; the infraction list is the training server's catalogue of the
        // product. A repeated pallet name gets a free one; a repeated LogSim asset name fails the validation.
        [Fact]
        public void TheItemManagersEditAnExerciseThatSavesToATmFileAndLoadsBackTheSame()
        {
            WithConfigMenu((program, editor, menu) =>
            {
                var wizard = menu.GetComponent<WizardPagesController>();
                var newExercise = Button(wizard.Pages[0], "NewExerciseButton");
                Click(newExercise);
                var exercise = editor.Exercise.TrainingManagerExercise;
                var logSim = editor.TMLogSimAssetsManager;
                var cone = logSim.AddOrModify("Cone_PF", "guid-cone", new Vector3(1, 0, 2), Vector3.zero, Vector3.one, true);
                var post = logSim.AddOrModify("SMB_Exercise_PF_TM", "guid-post", new Vector3(4, 0, 2), new Vector3(0, 90, 0), Vector3.one, true);
                var pallets = editor.TMPalletsManager;
                // Type 2 and weight 350; the second pallet takes the defaults, which load back as
                // 0 and 0f.
                var first = pallets.AddOrModify("Pallet", new Vector3(0, 0, 5), Vector3.zero, true, 2, 350f);
                var second = pallets.AddOrModify("Pallet", new Vector3(3, 0, 5), Vector3.zero);
                var moved = pallets.GetItem(second);
                // The same Id and name move the second pallet instead of adding one, keeping
                // Pallet_0 and Pallet_1.
                pallets.AddOrModify(new TMPallet { Id = second, Name = moved.Name, Position = new Vector3(3, 0, 9), Enabled = true });
                editor.TMSpawnPointsManager.AddOrModify(new TMSpawnPoint { Id = 7, Name = "Start", Position = new Vector3(0, 0, -10), Enabled = true });
                editor.TMSpawnPointsManager.AddOrModify(new TMSpawnPoint { Id = 8, Name = "Dock", Position = new Vector3(20, 0, 0), Enabled = true });
                editor.TMTriggersManager.AddOrModify(new TMTrigger { Id = 1, Name = "AreaA", Position = new Vector3(0, 0, 5), Size = new Vector3(4, 2, 4), Enabled = true });
                editor.TMTriggersManager.AddOrModify(new TMTrigger { Id = 2, Name = "AreaB", Position = new Vector3(10, 0, 5), Size = new Vector3(4, 2, 4), Enabled = true });
                // Leaves only AreaB.
                editor.TMTriggersManager.DeleteItem(1);

                var infractions = new TrainingManagerEditorInfractionsManager();
                // These managers are built here and Init on the editor's exercise, so their items
                // go into it and into the saved file.
                infractions.Init(editor.Exercise);
                infractions.RequestInfractions(editor.Configuration);
                // The catalogue is in right after the request, with no frame run.
                Assert.True(infractions.InfractionsLoaded);
                Assert.Equal(new[] { "101", "102", "103" }, infractions.GetInfractions().Keys);
                infractions.AddOrModify("101", 3);
                infractions.AddOrModify("103", 5);
                // A second entry for 101 changes its points to 4 and keeps its place before 103.
                infractions.AddOrModify("101", 4);
                var goals = new TrainingManagerEditorGoalsManager();
                goals.Init(editor.Exercise);
                goals.AddOrModify("goal_1", 1);
                goals.AddOrModify("goal_2", 3);
                goals.DeleteItem("goal_1");

                Assert.Equal(new[] { "Pallet_0", "Pallet_1" }, exercise.Pallets.Select(p => p.Name));
                Assert.Equal(0, editor.ValidateExercise());
                Click(wizard.SaveButton);
                var path = editor.ExercisePath;
                // A new exercise before the load, so the checks below read only the file.
                Click(newExercise);
                editor.LoadExerciseTemplate(path);

                // Read again: the reference taken above belongs to the exercise from before the
                // load.
                exercise = editor.Exercise.TrainingManagerExercise;
                Assert.Equal(new[] { ("Cone_PF_0", new Vector3(1, 0, 2)), ("SMB_Exercise_PF_TM_0", new Vector3(4, 0, 2)) }, exercise.LogSimAssets.Select(a => (a.Name, a.Position)));
                Assert.Equal(new[] { (new Vector3(0, 0, 5), 2, 350f), (new Vector3(3, 0, 9), 0, 0f) }, exercise.Pallets.Select(p => (p.Position, p.Type, p.Weight)));
                Assert.Equal(new[] { "Start", "Dock" }, exercise.SpawnPoints.Select(s => s.Name));
                Assert.Equal(("AreaB", new Vector3(4, 2, 4)), (Assert.Single(exercise.Triggers).Name, exercise.Triggers[0].Size));
                Assert.Equal(new[] { ("101", 4), ("103", 5) }, exercise.Infractions.Select(i => (i.Id, i.Points)));
                Assert.Equal(("goal_2", 3), (Assert.Single(exercise.Goals).Alias, exercise.Goals[0].Repetitions));
                // The catalogue request names the product by SW_TYPE 1.
                Assert.Contains(SocratesServer.Requests, r => r.Contains("PRODUCT_INFRACTIONS_REQUEST") && r.Contains("<SW_TYPE>1</SW_TYPE>"));

                var renamed = editor.TMLogSimAssetsManager.GetItem(exercise.LogSimAssets[1].Id);
                // The second LogSim asset is renamed to the first's name, which validation reports
                // as 10.
                editor.TMLogSimAssetsManager.AddOrModify(new TMLogSimAsset { Id = renamed.Id, Name = "Cone_PF_0", Prefab = renamed.Prefab, Position = renamed.Position, Enabled = true });
                Assert.Equal(10, editor.ValidateExercise());
            });
        }

        // The configuration menu's new exercise button starts an exercise with the product exercise's
        // parameters and shows the wizard, which walks through its pages with its buttons: the start page, the title
        // and description (a page left without its title shows the required-fields popup and stays), the time
        // limit, the vehicle (its aids set to their defaults; one switched off; the ramp truck and the automatic
        // transmission picked), the goals and the infractions (the training server's catalogue in each row's dropdown;
        // points that are not a number count 0; a row set to another row's infraction, then that row to a third, keeps
        // both; once each has its row, adding one more adds none), with the summary beside them from the vehicle on;
        // each page writes the exercise, which the save button saves. A cone placed in the editor is saved with the
        // editor's escape and the menu's save button. The saved .tm file runs in the simulator from the main menu with
        // the ramp truck, the automatic transmission and a 25-minute clock, to its end.
        [Fact]
        public void TheWizardWalksThroughItsPagesAndWritesTheExerciseThatRunsInTheSimulator()
        {
            // Declared outside the lambda: the simulator below runs after the working folder is
            // put back.
            string path = null;
            WithConfigMenu((program, editor, menu) =>
            {
                var wizard = menu.GetComponent<WizardPagesController>();
                Assert.False(wizard.OpenEditorButton.gameObject.activeSelf);
                Click(Button(wizard.Pages[0], "NewExerciseButton"));
                // Only the start page shows, and Previous is off on it.
                Assert.Equal(new[] { true, false, false, false, false }, wizard.Pages.Select(p => p.Enabled));
                Assert.False(wizard.PreviousButton.interactable);
                Assert.True(wizard.OpenEditorButton.gameObject.activeSelf);
                var template = editor.Configuration.ExerciseTemplatesDB["FreePractice"].Parameters;
                // A new exercise's parameters are the FreePractice template's, in the template's
                // order.
                Assert.Equal(template.Select(p => (p.key, p.value)), editor.Exercise.Parameters.Select(p => (p.key, p.value)));

                Click(wizard.NextButton);
                var general = wizard.Pages[1].GetComponent<GlobalExerciseParamsController>();
                Assert.True(wizard.Pages[1].Enabled);
                Assert.False(wizard.SummaryPanel.activeSelf);
                Type(general.DescriptionInputField, "Aparcar el camión en la zona B.");
                // Without a title the wizard stays on this page and opens the popup.
                Click(wizard.NextButton);
                Assert.True(wizard.Pages[1].Enabled);
                var popup = GameObject.Find("Popup");
                Assert.NotNull(popup);
                Assert.Contains("Locution_1186", popup.GetComponent<InfoPopupController>().GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).Single(t => t.Contains("Locution_1186")));
                // Stored as "Aparcamiento" (see the check after Next): the spaces and the final
                // period go.
                Type(general.TitleInputField, "  Aparcamiento.  ");
                var timer = general.Timer;
                timer.GetComponentInChildren<Toggle>().isOn = false;
                Type(timer.GetComponentInChildren<TMP_InputField>(), "25");
                Click(wizard.NextButton);
                Assert.Equal(new[] { false, false, true, false, false }, wizard.Pages.Select(p => p.Enabled));
                Assert.Equal(("Aparcamiento", "Aparcar el camión en la zona B."), (editor.GetLocution("main_title").Text, editor.GetLocution("main_desc").Text));
                // 25 minutes typed gives 25 × 60 = 1500 seconds.
                Assert.Equal(1500, editor.Exercise.ExerciseTime);

                // The vehicle page and the summary.
                var summary = wizard.SummaryPanel;
                Assert.True(summary.activeSelf);
                string Summary(string line) => summary.transform.Find(line).GetComponent<TextMeshProUGUI>().text;
                Assert.Equal(("Aparcamiento", "Aparcar el camión en la zona B.", "25 locution_1579"), (Summary("summaryTitleText"), Summary("summaryDescriptionText"), Summary("summaryTimerText")));
                var aids = wizard.Pages[2].GetComponentInChildren<AdvancedVehicleConfig>();
                Assert.Equal(new[] { "ABS", "ASR", "ESP", "SPEED_LIMITER", "CRUISE_SPEED", "CHAINS", "BRAKE_ASSISTANT" }, aids.ChildPanel.GetComponentsInChildren<Toggle>().Select(t => t.name));
                Assert.Equal("<color=#007DBA>VEHICLE_TYPE_TITLE: <color=#424242>vehicle_rigid_truck.", Summary("VEHICLE_TYPE"));
                aids.ChildPanel.transform.Find("ESP").GetComponent<Toggle>().isOn = false;
                Assert.Equal("DEACTIVATE", editor.GetExerciseParam("ESP"));
                Assert.Equal("<color=#007DBA>ADVANCED CONFIGURATION: <color=#424242>locution_0719, locution_0718, locution_0748, locution_0752.", Summary("advancedConfigText"));
                // Another vehicle and transmission of the product's: the page shows the aids of the vehicle's database
                // entry (the ramp truck's).
                var groups = wizard.Pages[2].GetComponentsInChildren<ToggleGroupController>();
                Pick(groups.Single(g => g.ParamToPopulate == "VEHICLE_TYPE").Options.Single(o => o.name == "RAMP_TRUCK"));
                Pick(groups.Single(g => g.ParamToPopulate == "TRANSMISSION_TYPE").Options.Single(o => o.name == "AUTOMATIC"));
                // One frame runs after the picks, before the params and the summary are read.
                UnityHost.Run(1);
                Assert.Equal(("RAMP_TRUCK", "AUTOMATIC"), (editor.GetExerciseParam("VEHICLE_TYPE"), editor.GetExerciseParam("TRANSMISSION_TYPE")));
                Assert.Equal("<color=#007DBA>VEHICLE_TYPE_TITLE: <color=#424242>vehicle_ramp_truck.", Summary("VEHICLE_TYPE"));
                // The same aids panel now lists the ramp truck's five aids, in that vehicle's
                // order.
                Assert.Equal(new[] { "SPEED_LIMITER", "CRUISE_SPEED", "ABS", "ASR", "ESP" }, aids.ChildPanel.GetComponentsInChildren<Toggle>().Select(t => t.name));
                Click(wizard.NextButton);

                var goals = wizard.Pages[3].GetComponent<GoalsConfigController>();
                Click(Button(wizard.Pages[3], "AddGoalButton"));
                Click(Button(wizard.Pages[3], "AddGoalButton"));
                var rows = goals.GoalList.Select(r => r.GetComponent<GoalConfController>()).ToList();
                Type(rows[0].Title, "Entrar en la zona A");
                Type(rows[1].Title, "Aparcar en la zona B");
                // Row 0 keeps its empty repetitions, saved as 1; the rows become goal_1 and goal_2
                // in order.
                Type(rows[1].Repetitions, "2");
                Click(wizard.NextButton);

                var infractions = wizard.Pages[4].GetComponent<InfractionsConfigController>();
                // The last page hides Next.
                Assert.False(wizard.NextButton.gameObject.activeSelf);
                Click(Button(wizard.Pages[4], "AddInfractionButton"));
                Click(Button(wizard.Pages[4], "AddInfractionButton"));
                var infractionRows = infractions.InfractionList.Select(r => r.GetComponent<InfractionConfController>()).ToList();
                Assert.Equal(new[] { "Exceso de velocidad", "No usar el intermitente", "Invadir el carril bus" }, infractionRows[0].InfractionDropdown.options.Select(o => o.text));
                Type(infractionRows[0].Points, "3");
                Type(infractionRows[1].Points, "cinco");
                // Dropdown values index the catalogue: 0 is 101, 1 is 102, 2 is 103. Row 0 moves
                // to 102, then row 1 to 103; row 0 keeps its 3 points, and row 1's "cinco",
                // counted 0, becomes 5 below.
                infractionRows[0].InfractionDropdown.value = 1;
                infractionRows[1].InfractionDropdown.value = 2;
                Type(infractionRows[1].Points, "5");

                var exercise = editor.Exercise.TrainingManagerExercise;
                Assert.Equal(new[] { ("goal_1", 1), ("goal_2", 2) }, exercise.Goals.Select(g => (g.Alias, g.Repetitions)));
                Assert.Equal("Aparcar en la zona B", editor.GetLocution("goal_2").Text);
                Assert.Equal(new[] { ("102", 3), ("103", 5) }, exercise.Infractions.Select(i => (i.Id, i.Points)));
                // The summary lists goals and then infractions, each infraction's points in its
                // repetitions text.
                Assert.Equal(new[] { ("Entrar en la zona A", "1"), ("Aparcar en la zona B", "2"), ("No usar el intermitente", "3"), ("Invadir el carril bus", "5") },
                    summary.GetComponentsInChildren<GoalSummaryController>().Select(l => (l.Title.text, l.Repetitions.text)));

                // Once each of the product's infractions has its row, the add button adds none and changes none.
                Click(Button(wizard.Pages[4], "AddInfractionButton"));
                Type(infractions.InfractionList[2].GetComponent<InfractionConfController>().Points, "4");
                // All three infractions have rows, so this adds none and changes none.
                Click(Button(wizard.Pages[4], "AddInfractionButton"));
                Assert.Equal(new[] { ("102", 3), ("103", 5), ("101", 4) }, exercise.Infractions.Select(i => (i.Id, i.Points)));
                Assert.Equal(3, infractions.InfractionList.Count);

                // "Open editor" refuses infractions that take more points than the student's licence has.
                Click(wizard.OpenEditorButton);
                // The popup appears and the menu stays.
                Assert.Contains("locution_1702", GameObject.Find("Popup").GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));
                Assert.True(menu.activeSelf);
                // The rows' points are 3, 5 and 4; with 12 licence points the later Open editor
                // goes through.
                Type(wizard.Pages[4].transform.Find("TotalLicensePoints").GetComponent<TMP_InputField>(), "12");
                Assert.Equal(12, exercise.TotalLicensePoints);

                Click(wizard.PreviousButton);
                Assert.True(wizard.Pages[3].Enabled);
                Click(wizard.SaveButton);
                // Full path: the relative ExercisePath points into a working folder that the
                // finally leaves.
                path = Path.GetFullPath(editor.ExercisePath);
                // Loading again rebuilds the goals page with two rows.
                editor.LoadExerciseTemplate(editor.ExercisePath);
                Assert.Equal(2, editor.Exercise.TrainingManagerExercise.Goals.Count);
                Assert.Equal(2, goals.GoalList.Count);
                Assert.Equal((1500, 12), (editor.Exercise.ExerciseTime, editor.Exercise.TrainingManagerExercise.TotalLicensePoints));

                // Saved before, the exercise opens in the editor once the user confirms that its file is replaced.
                Click(wizard.OpenEditorButton);
                UnityHost.Run(1);
                // The file was saved before, so the editor opens only after this confirmation.
                Click(GameObject.Find("ConfirmButton").GetComponent<Button>());
                Assert.False(menu.activeSelf);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<TrainingManagerEditorSceneService>().Any(s => s.IsServiceReady), 600));

                // A cone placed in the editor, whose escape brings the menu back, and its save button.
                Object.FindObjectOfType<AddItemController>().transform.position = new Vector3(5, 0, 10);
                // Two frames run after moving the placer, before the Cone button is clicked.
                UnityHost.Run(2);
                Click(Object.FindObjectsOfType<ItemButtonController>().Single(b => b.name == "Cone").GetComponent<Button>());
                Device.Press(RewiredActions.Training_Manager_Editor_Escape);
                Assert.True(menu.activeSelf);
                Click(wizard.SaveButton);
                Assert.Contains("Cone_0", File.ReadAllText(path));
            });

            // The simulator offline (mock mode: its interop service answers from configuration/fakes), the exercise of
            // the student's teaching plan the saved .tm file: its parameters (the ramp truck, its gearbox automatic) and time limit are the simulator's.
            var data = SessionFsmsTests.MockModeData();
            var fakes = Path.Combine(data, "configuration", "fakes");
            var login = XElement.Load(Path.Combine(fakes, "loginResponse.xml"));
            // The login fakes gain a course of the TM product whose exercise is "Aparcamiento".
            login.Add(new XElement("EXERCISES", new XElement("EXERCISE_STATE", "0"),
                new XElement("COURSES", TeachingPlanTests.Course("TM", "Training Manager", TeachingPlanTests.Exercise("TM", "Aparcamiento", "1", "-1")))));
            login.Save(Path.Combine(fakes, "loginResponse.xml"));
            // The exercise info points at the saved file by its full path.
            new XElement("EXERCISE_INFO_RESPONSE", new XElement("RETURN_CODE", "0"), new XElement("RETURN_MESSAGE", "-"),
                new XElement("EXERCISE_TYPE", "1"), new XElement("TM_FILEPATH", path),
                new XElement("EXERCISE_CONFIG", new XElement("EXERCISE_ID", "TM"))).Save(Path.Combine(fakes, "ExerciseInfoResponse.xml"));
            using (var program = new RunningProgram(true, data))
            {
                program.StartTeachingPlanExercise();
                var parameters = program.Resolve<IContextService>().OriginalExerciseParameteres;
                // SESSION_TIME 1500 is the 25 minutes typed, in seconds.
                Assert.Equal(("RAMP_TRUCK", "AUTOMATIC", "DEACTIVATE", "1500"), (parameters["VEHICLE_TYPE"], parameters["TRANSMISSION_TYPE"], parameters["ESP"], parameters["SESSION_TIME"]));
                var rampTruck = program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics;
                Assert.NotNull(rampTruck.GetInteriorComponent<VehicleDynamics.IRampControl>());
                Assert.True(rampTruck.GetInteriorComponent<VehicleDynamics.IGearbox>().IsAutomatic());
                // Up to 10 s of the clock may pass between the start and this read.
                Assert.InRange(program.Resolve<SMKTimeManager>().GetRemainingTime(), 1490f, 1500f);
                // The goals' repetitions, 1 and 2, as typed in the wizard.
                Assert.Equal(new[] { 1, 2 }, program.Resolve<ITrainingManagerGlobalService>().GetObjectives().Select(g => g.Repetitions));
            }
        }

        // A user's click on an option of a parameter's group: the toggle, then the option's click handler.
        internal static void Pick(Toggle toggle)
        {
            toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            toggle.GetComponent<ExerciseToggle>().OnPointerClick();
        }

        // The button under the wizard's page.
        internal static Button Button(WizardPage page, string name)
        {
            return page.transform.Find(name).GetComponent<Button>();
        }

        // What a user's typing in a field does: the text, then leaving the field.
        private static void Type(TMP_InputField field, string text)
        {
            field.text = text;
            field.OnDeselect(null);
        }

        internal static void Click(Button button)
        {
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
        }
    }
}
