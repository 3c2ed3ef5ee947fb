using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The route creator, the free routes and circuit lines, and the Mojo scripts of the Training Manager (host/Routes.cs).
    public class RoutesTests
    {
        // The Training Manager (product TM) behind the checks, in a temporary working folder: the configuration menu's
        // new exercise button, the exercise on the given scenery, and its "open editor" button; body runs once the
        // editor scene has loaded, with the editor, the scene's container and the log.
        internal static void WithEditorScene(string scenario, Action<TrainingManagerEditorGlobalService, DiContainer, List<string>> body)
        {
            // TM is the Training Manager product's data.
            var data = TempDataFolder.CopyOfData("TM");
            var log = new List<string>();
            Application.LogCallback record = (condition, stackTrace, type) => log.Add(condition);
            var workingFolder = Directory.GetCurrentDirectory();
            // A new working folder each time keeps saved exercise scripts
            // (TrainingManager/Scripts, read relative to it) apart between tests.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            UnityHost.Reset();
            // The log handler is subscribed after the reset, so the log holds only this run.
            Application.logMessageReceived += record;
            try
            {
                TellaDorHost.Start(data, behindLicenceChecks: true);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("TMConfigMenu") != null, 600));
                var editor = (TrainingManagerEditorGlobalService)ProjectContext.Instance.Container.Resolve<ITrainingManagerEditorGlobalService>();
                var wizard = GameObject.Find("TMConfigMenu").GetComponent<TrainingManager.UI.WizardPagesController>();
                Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                editor.AddExerciseParam("SCENARIO", scenario);
                Click(wizard.OpenEditorButton);
                // The scene has only 10 frames to load after the button.
                Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("SimulationScene").isLoaded, 10));
                // Several SceneContexts exist, and only SimulationScene's container is wanted.
                var scene = Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "SimulationScene").Container;
                Assert.True(UnityHost.RunUntil(() => scene.Resolve<ITrainingManagerEditorSceneService>().IsServiceReady, 600));
                body(editor, scene, log);
            }
            finally
            {
                Application.logMessageReceived -= record;
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        private static void Click(Button button)
        {
            // A left-button click is sent without an EventSystem.
            button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        // The lane route creator of the user vehicle, on Cityland's road network (its right lane of 46 points): the editor's
        // button shows a leaf at each point of each lane; a click on a point of the right lane shows that lane from
        // there, and a click on a later point asks for confirmation in the runtime dialog (cancelled, the popup goes and
        // the lane stays); confirmed, the route of those points joins the exercise and is shown by its visor (its line
        // and its end points). A click on its end opens its panel: Edit shows its lanes again from its start, and a
        // farther point makes it longer; Delete takes it out of the exercise. A traffic route's panel does the same.
        [Fact]
        public void TheRouteCreatorBuildsShowsEditsAndDeletesAUserVehicleRoute()
        {
            WithEditorScene("Cityland", (editor, scene, log) =>
            {
                // The exact type is required so that derived node types on the same lane and point
                // aren't matched.
                T Node<T>(int lane, int point) where T : RouteCreator.Node => Object.FindObjectsOfType<T>().Single(n => n.GetType() == typeof(T) && n.LaneId == lane && n.PointId == point);
                var routes = editor.Exercise.TrainingManagerExercise.Routes;
                var dialog = scene.Resolve<TMRuntimeDialog>().transform;
                // One frame lets the dialog show before the click, and one lets the click take
                // effect.
                void Answer(string button)
                {
                    UnityHost.Run(1);
                    Click(dialog.Find("Dialog/" + button).GetComponent<Button>());
                    UnityHost.Run(1);
                }
                scene.Resolve<ITrainingManagerEditorSceneService>().CreateUserVehicleRoute();
                // Each lane shows one more leaf than it has points; for example, the right lane's
                // 46 points give 47 leaves.
                Assert.Equal(scene.Resolve<ITrafficService>().TsMainManager.lanes.Sum(l => l.points.Length + 1), Object.FindObjectsOfType<RouteCreator.Leaf>().Length);

                Node<RouteCreator.Leaf>(0, 2).OnClick();
                UnityHost.Run(1);
                Assert.Single(Object.FindObjectsOfType<RouteCreator.AlignLeaf>());
                // From point 2 of the 46-point lane, points 2 to 45 give 44 positions.
                Assert.Equal(44, Object.FindObjectsOfType<RouteCreator.LaneFromNode>().Single().GetComponent<LineRenderer>().positionCount);
                Node<RouteCreator.Leaf>(0, 6).OnClick();
                Answer("CancelButton");
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.ConfirmPopup>());
                Assert.Empty(routes);
                Node<RouteCreator.Leaf>(0, 6).OnClick();
                Answer("ConfirmButton");

                var route = Assert.Single(routes);
                // Points 2 to 6 are inclusive: five points, which the visor's line matches.
                Assert.Equal(new[] { 2, 3, 4, 5, 6 }, route.Select(p => p.pointId));
                Assert.Equal(new Vector3(-30f, 0f, 0f), route[0].position);
                var visor = Object.FindObjectsOfType<RouteCreator.RouteVisor>().Single();
                Assert.Equal(5, visor.GetComponent<LineRenderer>().positionCount);
                // There are two point leaves, one at each end of the route.
                Assert.Equal(2, Object.FindObjectsOfType<RouteCreator.PointLeaf>().Length);

                // A click on the route's end opens its panel: Edit shows its lanes again from its start.
                Transform Panel()
                {
                    // The point leaf with PointId 1 is the route's end.
                    Object.FindObjectsOfType<RouteCreator.PointLeaf>().Single(p => p.PointId == 1).OnClick();
                    UnityHost.Run(1);
                    return Object.FindObjectOfType<TrainingManager.UserRoutePanelController>().GetPanelTransform();
                }
                Click(Panel().Find("EditButton").GetComponent<Button>());
                UnityHost.Run(1);
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.RouteVisor>());
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.EditRoutePopup>());
                Node<RouteCreator.Leaf>(0, 9).OnClick();
                Answer("ConfirmButton");

                route = Assert.Single(routes);
                // Enumerable.Range(2, 8) is points 2 to 9.
                Assert.Equal(Enumerable.Range(2, 8), route.Select(p => p.pointId));
                Assert.Single(Object.FindObjectsOfType<RouteCreator.RouteVisor>());

                // Delete takes the route out of the exercise and the scene.
                Click(Panel().Find("DeleteButton").GetComponent<Button>());
                UnityHost.Run(1);
                Assert.Empty(routes);
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.RouteCreatorManager>());

                // A traffic route's panel shows its one vehicle, not repeated; Delete takes it out too.
                scene.Resolve<ITrainingManagerEditorSceneService>().CreateTrafficRoute(new[] { VehicleFactory.TrafficVehicleInfo.Id.Dumper });
                Node<RouteCreator.Leaf>(0, 2).OnClick();
                UnityHost.Run(1);
                Node<RouteCreator.Leaf>(0, 4).OnClick();
                Answer("ConfirmButton");
                Assert.Equal(new[] { (int)VehicleFactory.TrafficVehicleInfo.Id.Dumper }, Assert.Single(routes).info.vehicleType);
                Object.FindObjectsOfType<RouteCreator.PointLeaf>().Single(p => p.PointId == 1).OnClick();
                UnityHost.Run(1);
                var traffic = Object.FindObjectOfType<TrainingManager.TrafficRoutePanelController>().GetPanelTransform();
                // The button texts are locution keys.
                Assert.Equal(("locution_1627", "locution_1623"), (traffic.Find("QuantityButtonText").GetComponent<TextMeshProUGUI>().text, traffic.Find("RepetitionsButtonText").GetComponent<TextMeshProUGUI>().text));
                Click(traffic.Find("DeleteButton").GetComponent<Button>());
                UnityHost.Run(1);
                Assert.Empty(routes);
            });
        }

        // A free route in the editor, on Cityland's ground: the route of a ball starts where the add-item panel is; a
        // route closed (right click) with its first node only is dropped; a pedestrian's route gets a node at each click on
        // the ground, with the default node settings, its floor sampled each metre and its line drawn through its nodes;
        // a click on its line inserts a node in the nearest segment.
        [Fact]
        public void AFreeRouteIsCreatedAndEditedInTheEditor()
        {
            WithEditorScene("Cityland", (editor, scene, log) =>
            {
                var manager = scene.Resolve<TrainingManagerEditorFreeRouteManager>();
                var camera = scene.Resolve<IAWSCameraService>().MainCamera.GetComponent<Camera>();
                // The first node of a route is put where the add-item panel is, here the origin.
                scene.Resolve<AddItemController>().transform.position = new Vector3(0f, 0f, 0f);
                var routes = editor.Exercise.TrainingManagerExercise.FreeRoutes;

                manager.CreateRoute("Ball");
                Assert.Equal("Ball", routes.Single().routeData.prefab);
                UnityHost.Run(1);
                // A right click closes the route; with only its first node, it is dropped.
                ClickOnGround(camera, 0f, 0f, 1);
                Assert.False(manager.UnderRouteCreation);
                Assert.Empty(routes);

                manager.CreateRoute("Pedestrian0");
                UnityHost.Run(1);
                ClickOnGround(camera, 10f, 0f, 0);
                ClickOnGround(camera, 10f, 20f, 0);
                // A right click closes the route without adding a node.
                ClickOnGround(camera, 0f, 0f, 1);
                var route = Assert.Single(routes).routeData;
                Assert.Equal(("FreeRoute_0", "Pedestrian_Man"), (route.name, route.prefab));
                Assert.Equal(new[] { (0, 0, 0), (10, 0, 0), (10, 0, 20) }, route.nodes.Select(n => (Mathf.RoundToInt(n.NodePos.x), Mathf.RoundToInt(n.NodePos.y), Mathf.RoundToInt(n.NodePos.z))));
                Assert.All(route.nodes, n => Assert.Equal(20f, n.MaxSpeed));
                // The path runs 10 m and then 20 m; sampling each metre, with both ends included,
                // gives 31 points.
                Assert.Equal(31, route.floorPoints.Count);
                var line = Object.FindObjectsOfType<RouteCreator.FreeRouteLineRenderer>().Single()._unityEngineLineRender;
                Assert.Equal(3, line.positionCount);

                // The point (9, 0, 10) is 1 m from the second segment and 10 m from the first, so
                // the node goes in at index 2 and the ids are renumbered 0 to 3.
                manager.InsertNodeInPoint(routes[0], new Vector3(9f, 0f, 10f));
                UnityHost.Run(1);
                Assert.Equal(new[] { 0, 1, 2, 3 }, route.nodes.Select(n => n.Id));
                Assert.Equal(new Vector3(9f, 0f, 10f), route.nodes[2].NodePos);
                Assert.Equal(4, line.positionCount);
            });
        }

        // The editor's runtime scripts' panel: the user writes a script in each tab and saves them (a file each in the
        // exercise's scripts folder, listed in the exercise); the validation lists the script with an error, with its
        // line and column; an emptied tab's script leaves the exercise; restore reads the saved script back into its
        // tab; once the scripts are right the validation says so and its popup closes.
        [Fact]
        public void TheEditorsMojoScriptsAreSavedReadBackAndValidated()
        {
            WithEditorScene("Testland", (editor, scene, log) =>
            {
                var panel = GameObject.Find(Routes.MojoRuntimePanelName);
                TMP_InputField Tab(string name) => panel.transform.Find(name + "Script").GetComponent<TMP_InputField>();
                Button PanelButton(string name) => panel.transform.Find(name).GetComponent<Button>();
                var popup = panel.transform.Find("ValidationPopup").gameObject;
                var main = "gvar laps.\nlaps = 1\nif (laps.get >= 1)\nSmartExercise.SetReportVariable(\"laps\", laps.get)\nendif";
                Tab("Main").text = main;
                Tab("Checks").text = "if (2 > 3)\nSmartExercise.EndExercise()\nSmartExercise.Fly()\nendif";

                Click(PanelButton("SaveButton"));
                Click(PanelButton("ValidateButton"));

                var scripts = editor.Exercise.TrainingManagerExercise.RuntimeScripts;
                Assert.Equal(new[] { "Main", "Checks" }, scripts.Select(s => s.MethodName));
                // Scripts are saved under TrainingManager/Scripts/<exercise file name>/ in the
                // working folder.
                Assert.Equal(main, File.ReadAllText(Path.Combine("TrainingManager", "Scripts", Path.GetFileName(editor.ExercisePath), scripts[0].FileName)));
                Assert.True(popup.activeSelf);
                var errors = popup.transform.Find("Subtitle").GetComponent<TextMeshProUGUI>().text;
                Assert.Contains(scripts[1].FileName + ":", errors);
                Assert.DoesNotContain(scripts[0].FileName + ":", errors);
                // Fly starts after the 14 characters of "SmartExercise." and so is reported at
                // column 15.
                Assert.Contains("Line 3, column 15: Parsing failure: Unexpected Fly", errors);

                Tab("Checks").text = string.Empty;
                Click(PanelButton("SaveButton"));
                Tab("Main").text = string.Empty;
                // Main was emptied but not saved, so restore brings back its saved text. Checks
                // was saved empty and leaves the exercise.
                Click(PanelButton("RestoreButton"));
                Assert.Equal(main, Tab("Main").text);
                Assert.Equal(new[] { "Main" }, scripts.Select(s => s.MethodName));

                Click(PanelButton("ValidateButton"));
                Assert.Equal(string.Empty, popup.transform.Find("Subtitle").GetComponent<TextMeshProUGUI>().text);
                // The popup closes by itself within 90 frames.
                UnityHost.Run(90);
                Assert.False(popup.activeSelf);
            });
        }

        // A Training Manager exercise of the teaching plan run on the simulator (the .tm file that the training server gives):
        // the scene's Training Manager service parses its runtime scripts and runs them each frame: one keeps a counter
        // in a global variable and writes it to the report, another ends the exercise at the 200th frame (its results
        // show); a script with a syntax error does not run, and the log says where the error is. Its free route's
        // character (a ball) starts where the editor placed it and drives through the route's nodes at the forced speed
        // of its first node; a route of one node does not run.
        [Fact]
        public void TheRuntimeScriptsAndFreeRoutesOfATrainingManagerExerciseRunInTheSimulator()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var exercise = Path.Combine(folder, "Laps.tm");
            var scripts = new[] { ("Count", "gvar frames.\nframes = (frames.get + 1)\nSmartExercise.SetReportVariable(\"frames\", frames.get)"),
                ("End", "var count.\ncount = SmartExercise.GetReportVariable(\"frames\")\nif (count.get == 200)\nSmartExercise.EndExercise()\nendif"),
                ("Broken", "if (true)\nSmartExercise.EndExercise(") };
            Directory.CreateDirectory(Path.Combine(folder, "TrainingManager", "Scripts", "Laps.tm"));
            foreach (var script in scripts)
            {
                File.WriteAllText(Path.Combine(folder, "TrainingManager", "Scripts", "Laps.tm", script.Item1), script.Item2);
            }
            // The free practice template's parameters are copied over, each attribute value
            // becoming a value element.
            var freePractice = System.Xml.Linq.XElement.Load(Path.Combine(TellaDorHost.FindDataFolder(), "configuration", "data", "ExercisesTemplates", "FreePractice.plain.xml"));
            File.WriteAllText(exercise, new System.Xml.Linq.XElement("ExercisesDB", new System.Xml.Linq.XElement("ExerciseTemplate",
                new System.Xml.Linq.XAttribute("id", "Laps"), new System.Xml.Linq.XAttribute("title", "Laps"),
                new System.Xml.Linq.XElement("Parameters", freePractice.Descendants("parameter").Select(p => new System.Xml.Linq.XElement("parameter",
                    new System.Xml.Linq.XAttribute("key", p.Attribute("key").Value), new System.Xml.Linq.XElement("value", p.Attribute("value").Value)))),
                new System.Xml.Linq.XElement("TrainingManagerExercise", new System.Xml.Linq.XElement("runtime", scripts.Select(script => new System.Xml.Linq.XElement("script",
                    new System.Xml.Linq.XAttribute("method", script.Item1), new System.Xml.Linq.XAttribute("file", script.Item1), new System.Xml.Linq.XAttribute("folder", "Laps.tm"))))))).ToString());
            System.Xml.Linq.XElement Vector(string name, float x, float y, float z) => new System.Xml.Linq.XElement(name, new System.Xml.Linq.XElement("x", x), new System.Xml.Linq.XElement("y", y), new System.Xml.Linq.XElement("z", z));
            // Every node lies at z = 10 with a forced speed of 36 km/h, that is 10 m/s.
            System.Xml.Linq.XElement FreeRoute(int id, string name, params float[] nodesX) => new System.Xml.Linq.XElement("freeRoute", new System.Xml.Linq.XElement("routeData",
                new System.Xml.Linq.XAttribute("id", id), new System.Xml.Linq.XAttribute("name", name), new System.Xml.Linq.XAttribute("prefab", "Ball"),
                new System.Xml.Linq.XElement("nodes", nodesX.Select((x, i) => new System.Xml.Linq.XElement("node", new System.Xml.Linq.XElement("id", i), Vector("nodePos", x, 0f, 10f),
                    new System.Xml.Linq.XElement("forceVehicleSpeed", "true"), new System.Xml.Linq.XElement("forcedSpeedInKmh", 36)))),
                Vector("characterPosition", nodesX[0], 0f, 10f), Vector("characterRotation", 0f, 0f, 0f), Vector("characterScale", 1f, 1f, 1f)));
            var document = System.Xml.Linq.XElement.Parse(File.ReadAllText(exercise));
            // Across runs from x = 0 to 20; Stuck has one node only.
            document.Descendants("TrainingManagerExercise").Single().Add(new System.Xml.Linq.XElement("freeRoutes", FreeRoute(0, "Across", 0f, 20f), FreeRoute(1, "Stuck", 5f)));
            File.WriteAllText(exercise, document.ToString());
            var workingFolder = Directory.GetCurrentDirectory();
            // The scripts are read relative to this working folder.
            Directory.SetCurrentDirectory(folder);
            try
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartTmExercise(exercise);
                    var tm = program.Scene.Resolve<ITrainingManagerSceneService>();

                    Assert.True(UnityHost.RunUntil(() => tm.GetReportVariable("frames") == "30", 120));
                    // Broken must not appear among the running scripts.
                    Assert.Equal(new[] { "[MojoManager] Running script Count", "[MojoManager] Running script End" }, program.Log.Where(l => l.StartsWith("[MojoManager] Running")));
                    Assert.Contains(program.Log, l => l.StartsWith("[MojoManager] Script Broken not run: line 2, column 27: "));

                    var ball = GameObject.Find("Ball(Clone)").transform;
                    Assert.InRange(ball.position.x, 2f, 8f);
                    UnityHost.Run(120);
                    Assert.Equal(new Vector3(20f, 0f, 10f), ball.position);
                    // Only one ball exists, since Stuck spawns no character.
                    Assert.Single(Object.FindObjectsOfType<Transform>().Where(t => t.name == "Ball(Clone)"));
                    Assert.Contains("FreeRouteRuntimeManager The free route Stuck has less than two nodes", program.Log);

                    program.AcceptResults();
                    Assert.Contains("TrainingManagerSceneService Training Manager exercise ended", program.Log);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // The user looks straight down at the point of the ground, the mouse at the middle of the screen, and clicks.
        internal static void ClickOnGround(Camera camera, float x, float z, int button)
        {
            // The camera sits 50 m up, pitched 90° to look straight down, so the screen's middle
            // is over (x, z).
            camera.transform.SetPositionAndRotation(new Vector3(x, 50f, z), Quaternion.Euler(90f, 0f, 0f));
            InputDevice.SetMousePosition(new Vector2(camera.pixelRect.x + camera.pixelRect.width / 2f, camera.pixelRect.y + camera.pixelRect.height / 2f));
            InputDevice.SetMouseButton(button, true);
            // The button is held for one frame and released on the next.
            UnityHost.Run(1);
            InputDevice.SetMouseButton(button, false);
            UnityHost.Run(1);
        }
    }
}
