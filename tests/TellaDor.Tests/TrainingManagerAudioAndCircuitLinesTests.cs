using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TellaDor.Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Device = TellaDor.Tests.InputTests.Device;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace TellaDor.Tests
{
    // The Training Manager's audio clips in a running exercise, and its circuit lines in the editor (host/CircuitLines.cs).
    public class TrainingManagerAudioAndCircuitLinesTests
    {
        // A .tm exercise whose Audio folder (TrainingManager/<its name without extension>/Audio) holds two clips: the
        // scene's Training Manager service loads them at the start, and a runtime script plays one on the service's audio
        // source at the 5th frame, asks for a clip that is not there at the 10th (the service says so, the first keeps
        // playing), plays the other at the 15th and stops it at the 20th.
        [Fact]
        public void AScriptPlaysAndStopsTheExercisesAudioClips()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, "Sounds.tm");
            File.WriteAllText(path, TrainingManagerRuntimeTests.TmFile("Sounds"));
            var template = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();
            template.TrainingManagerExercise.RuntimeScripts.Add(new TMScript { MethodName = "Sounds", FileName = "Sounds", Folder = "Sounds.tm" });
            ExerciseTemplateDB.SaveExerciseTemplateFile(new ExerciseTemplateDB(new Dictionary<string, ExerciseTemplate> { { template.Id, template } }), path);
            Directory.CreateDirectory(Path.Combine(folder, "TrainingManager", "Scripts", "Sounds.tm"));
            File.WriteAllText(Path.Combine(folder, "TrainingManager", "Scripts", "Sounds.tm", "Sounds"), "gvar frames.\nframes = (frames.get + 1)\n"
                + "if (frames.get == 5)\nSmartExercise.PlayAudio(\"horn\")\nendif\nif (frames.get == 10)\nSmartExercise.PlayAudio(\"siren\")\nendif\n"
                + "if (frames.get == 15)\nSmartExercise.PlayAudio(\"bell\")\nendif\nif (frames.get == 20)\nSmartExercise.StopAudio()\nendif");
            var audio = Directory.CreateDirectory(Path.Combine(folder, "TrainingManager", "Sounds", "Audio")).FullName;
            File.WriteAllBytes(Path.Combine(audio, "horn.wav"), new byte[] { 82, 73, 70, 70 });
            File.WriteAllBytes(Path.Combine(audio, "bell.ogg"), new byte[] { 79, 103, 103, 83 });
            var workingFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartTmExercise(path);
                    var service = (TrainingManagerSceneService)program.Scene.Resolve<ITrainingManagerSceneService>();

                    Assert.True(UnityHost.RunUntil(() => program.Log.Contains("TrainingManagerSceneService Audio clip [siren] not loaded"), 60));
                    var source = service.GetComponent<AudioSource>();
                    Assert.Equal(("horn", true), (source.clip.name, source.isPlaying));
                    Assert.True(UnityHost.RunUntil(() => source.clip.name == "bell", 10));
                    Assert.True(source.isPlaying);
                    Assert.True(UnityHost.RunUntil(() => program.Log.Contains("TrainingManagerSceneService Audio clip [bell] stopped"), 10));
                    Assert.False(source.isPlaying);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // The circuit lines in the editor, on Cityland's ground (what the circuit lines' panel does): a line closed (right
        // click) with one node is dropped; a line gets a node at each click on the ground, under the settings' name,
        // and its renderer draws it through them. A new exercise takes the line's nodes and renderer out of the scene
        // (they look for their line no more).
        [Fact]
        public void ACircuitLineIsCreatedInTheEditor()
        {
            RoutesTests.WithEditorScene("Cityland", (editor, scene, log) =>
            {
                var manager = scene.Resolve<TrainingManagerEditorCircuitLinesManager>();
                var camera = scene.Resolve<IAWSCameraService>().MainCamera.GetComponent<Camera>();
                var lines = editor.Exercise.TrainingManagerExercise.CircuitLines;

                manager.CreateLine();
                UnityHost.Run(1);
                RoutesTests.ClickOnGround(camera, 0f, 0f, 0);
                RoutesTests.ClickOnGround(camera, 0f, 0f, 1);
                Assert.Empty(lines);

                ThreeNodeLine(manager, camera);
                var line = Assert.Single(lines).lineData;
                Assert.Equal(3, line.nodes.Count());
                Assert.StartsWith("CircuitLine_", line.Name);
                Assert.Equal(new[] { (0, 0), (10, 0), (10, 20) }, line.nodes.Select(n => (Mathf.RoundToInt(n.Nodepos.x), Mathf.RoundToInt(n.Nodepos.z))));
                Assert.Equal(3, Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>().Single()._unityEngineLineRender.positionCount);

                editor.CreateExerciseTemplate();
                UnityHost.Run(2);
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.TmCircuitLineNode>());
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>());
                Assert.DoesNotContain(log, entry => entry.Contains("NullReferenceException"));
            });
        }

        // The circuit lines' editing in the editor, on Cityland's ground, as the user clicks: a click on a line inserts a
        // node in its nearest segment (a right click on it does nothing); a click on a node opens its edit panel, whose
        // close leaves the line as it was and whose delete takes the node out; the exercise saved (the editor's escape,
        // then the menu's save button) and loaded back in the editor opened again gets its line again, with its nodes;
        // deleting nodes down to one drops the line (its last node, gone at once, looks for it no more).
        [Fact]
        public void ACircuitLinesNodesAreEditedSavedAndLoadedInTheEditor()
        {
            RoutesTests.WithEditorScene("Cityland", (editor, scene, log) =>
            {
                var manager = scene.Resolve<TrainingManagerEditorCircuitLinesManager>();
                var camera = scene.Resolve<IAWSCameraService>().MainCamera.GetComponent<Camera>();
                void ClickOnLine(Vector3 point, PointerEventData.InputButton button)
                {
                    Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>().Single().OnPointerClick(new PointerEventData(null) { button = button, pointerPressRaycast = new RaycastResult { worldPosition = point } });
                    UnityHost.Run(1);
                }
                void Click(Button button)
                {
                    button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
                    UnityHost.Run(1);
                }
                Button PanelButton(string name)
                {
                    return Object.FindObjectsOfType<RouteCreator.EditCircuitLinesCanvas>().Single().transform.Find("Panel/Buttons/" + name).GetComponent<Button>();
                }
                var lines = editor.Exercise.TrainingManagerExercise.CircuitLines;
                ThreeNodeLine(manager, camera);
                var line = Assert.Single(lines).lineData;
                var renderer = Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>().Single()._unityEngineLineRender;
                (int, int)[] Nodes() => line.nodes.Select(n => (Mathf.RoundToInt(n.Nodepos.x), Mathf.RoundToInt(n.Nodepos.z))).ToArray();

                ClickOnLine(new Vector3(9f, 0f, 10f), PointerEventData.InputButton.Right);
                Assert.Equal(3, line.nodes.Count());
                ClickOnLine(new Vector3(10f, 0f, 10f), PointerEventData.InputButton.Left);
                Assert.Equal(new[] { (0, 0), (10, 0), (10, 10), (10, 20) }, Nodes());
                Assert.Equal(new[] { 0, 1, 2, 3 }, line.nodes.Select(n => n.Id));
                Assert.Equal(4, renderer.positionCount);

                Click(line.nodes[1].GetComponentInChildren<Button>());
                Assert.True(lines[0].EditionStatus);
                Click(PanelButton("CloseButton"));
                Assert.False(lines[0].EditionStatus);
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.EditCircuitLinesCanvas>());
                Click(line.nodes[1].GetComponentInChildren<Button>());
                Click(PanelButton("DeleteButton"));
                Assert.Equal(new[] { (0, 0), (10, 10), (10, 20) }, Nodes());
                Assert.Equal(3, renderer.positionCount);

                // The editor's escape brings the menu back, whose save button saves the exercise; the editor opened
                // again on it (its file replaced) loads it back.
                Device.Press(RewiredActions.Training_Manager_Editor_Escape);
                var wizard = GameObject.Find(TrainingManagerEditor.ConfigMenuName).GetComponent<TrainingManager.UI.WizardPagesController>();
                Click(wizard.SaveButton);
                Click(wizard.OpenEditorButton);
                Click(GameObject.Find("ConfirmButton").GetComponent<Button>());
                Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("SimulationScene").isLoaded, 10));
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<TellaDor.Services.TrainingManager.TrainingManagerEditorSceneService>().Any(s => s.IsServiceReady), 600));
                editor.LoadExerciseTemplate(editor.ExercisePath);
                UnityHost.Run(1);
                lines = editor.Exercise.TrainingManagerExercise.CircuitLines;
                line = Assert.Single(lines).lineData;
                Assert.StartsWith("CircuitLine_", line.Name);
                Assert.Equal(new[] { (0, 0), (10, 10), (10, 20) }, Nodes());
                Assert.Equal(3, Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>().Single()._unityEngineLineRender.positionCount);

                Click(line.nodes[2].GetComponentInChildren<Button>());
                Click(PanelButton("DeleteButton"));
                Click(line.nodes[0].GetComponentInChildren<Button>());
                Click(PanelButton("DeleteButton"));
                Assert.Empty(lines);
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.CircuitLineRenderer>());
                Assert.Empty(Object.FindObjectsOfType<RouteCreator.TmCircuitLineNode>());
                Assert.DoesNotContain(log, entry => entry.Contains("NullReferenceException"));
            });
        }

        // The user starts a line (the circuit lines' panel), clicks the ground at (0,0), (10,0) and (10,20) and closes it
        // with a right click.
        private static void ThreeNodeLine(TrainingManagerEditorCircuitLinesManager manager, Camera camera)
        {
            manager.CreateLine();
            UnityHost.Run(1);
            RoutesTests.ClickOnGround(camera, 0f, 0f, 0);
            RoutesTests.ClickOnGround(camera, 10f, 0f, 0);
            RoutesTests.ClickOnGround(camera, 10f, 20f, 0);
            RoutesTests.ClickOnGround(camera, 0f, 0f, 1);
        }
    }
}
