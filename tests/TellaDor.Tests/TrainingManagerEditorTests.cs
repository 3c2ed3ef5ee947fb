using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    public class TrainingManagerEditorTests
    {
        // The Training Manager (product TM) behind the checks: its FSM shows the configuration menu; its new exercise
        // button starts an exercise, whose parameters reach the editor scene; the "open editor" button saves it and
        // loads the editor scene, whose orchestrator runs the TM's plugins and
        // initializes the TM list's scene services in order; the editor runs; the wizard's close popup quits, and the
        // scene orchestrator, destroyed with the scene, finalizes the services and disposes its plugins.
        [Fact]
        public void BehindTheChecksTheEditorSceneLoadsTheExerciseRunsAndEndsWhenTheTrainingManagerQuits()
        {
            var data = TempDataFolder.CopyOfData("TM");
            var log = new List<string>();
            Application.LogCallback record = (condition, stackTrace, type) => log.Add(condition);
            // The working folder is kept so the finally block can put it back; the test then runs
            // in a fresh temporary folder, so anything the program writes relative to the current
            // folder lands there.
            var workingFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            UnityHost.Reset();
            // The handler is added before the try, and the finally block always removes it. Every
            // message's text is kept, because the checks below match plugin and service messages
            // by their prefix and suffix.
            Application.logMessageReceived += record;
            try
            {
                TellaDorHost.Start(data, behindLicenceChecks: true);
                Assert.True(UnityHost.RunUntil(() => GameObject.Find("TMConfigMenu") != null, 600));
                Assert.Equal("ConfigMenu", GameObject.Find("TMSimulatorFSM(Clone)").GetComponent<PlayMakerFSM>().ActiveStateName);

                // The menu's new exercise button (an exercise on the product's scenery, Testland), then its "open editor" button.
                var editor = ProjectContext.Instance.Container.Resolve<ITrainingManagerEditorGlobalService>();
                var configMenu = GameObject.Find("TMConfigMenu");
                var wizard = configMenu.GetComponent<WizardPagesController>();
                TrainingManagerWizardTests.Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                TrainingManagerWizardTests.Click(wizard.OpenEditorButton);
                Assert.False(configMenu.activeSelf);
                Assert.True(File.Exists(editor.ExercisePath));

                Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("SimulationScene").isLoaded, 10));
                var scene = Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "SimulationScene").Container;
                var orchestrator = scene.Resolve<IOrchestrator>();
                // The handler is added only once the editor scene is loaded, and the wait below
                // needs exactly one load completion after that point.
                var loaded = 0;
                orchestrator.OnLoadComplete += () => loaded++;
                Assert.True(UnityHost.RunUntil(() => loaded == 1, 600));

                // This is the order in which the plugins are initialized; the disposal check below
                // expects exactly the reverse.
                Assert.Equal(new[] { "TMLoaderPlugin", "SimExerciseConfigurationPlugin", "ScenesLoaderPlugin", "SceneInjectPlugin", "ServicesLoaderPlugin" },
                    log.Where(l => l.EndsWith(" Plugin initialized")).Select(l => l.Split(' ')[0]));
                var list = ServicesInitializationList.TrainingManagerInitializationOrder;
                // Each "(n/m)" counter is taken from the service messages. The check below needs
                // them to run 1, 2, …, list.Count with no gap, repeat or reordering, one for each
                // entry of the initialization list.
                var initialized = log
                    .Select(l => Regex.Match(l, @"^ServicesLoaderPlugin Initializing service \[.*\] \((\d+)/(\d+)\)$"))
                    .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();
                Assert.Equal(Enumerable.Range(1, list.Count), initialized);
                Assert.Equal(list.Count, log.Count(l => Regex.IsMatch(l, @"^ServicesLoaderPlugin Service \[.*\] ready$")));
                Assert.Equal(editor.Exercise.Id, scene.Resolve<IContextService>().CurrentExerciseConfiguration.ExerciseTemplate.Id);
                Assert.Equal(("Testland", "RIGID_TRUCK"), (scene.Resolve<IContextService>().OriginalExerciseParameteres["SCENARIO"], scene.Resolve<IContextService>().OriginalExerciseParameteres["VEHICLE_TYPE"]));

                // Run(60) must advance exactly 60 frames; if a frame were skipped or stalled, the
                // frame count would not match.
                var frame = Time.frameCount;
                UnityHost.Run(60);
                Assert.Equal(frame + 60, Time.frameCount);
                var editorScene = scene.Resolve<ITrainingManagerEditorSceneService>();
                var camera = scene.Resolve<IAWSCameraService>();
                Assert.True(editorScene.IsServiceReady && camera.IsServiceReady);
                Assert.NotNull(camera.MainCamera);

                // The wizard's close popup and its confirm button.
                configMenu.GetComponent<WizardPagesController>().ShowClosePopup();
                GameObject.Find("ConfirmButton").GetComponent<Button>().OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

                // No frame runs between the confirm click and these checks. The quit request, the
                // services' finalization and the plugins' disposal have therefore all happened
                // within the click itself.
                Assert.True(UnityHost.QuitRequested);
                Assert.False(editorScene.IsServiceReady || camera.IsServiceReady);
                // This is the reverse of the initialization order checked above.
                Assert.Equal(new[] { "ServicesLoaderPlugin", "SceneInjectPlugin", "ScenesLoaderPlugin", "SimExerciseConfigurationPlugin", "TMLoaderPlugin" },
                    log.Where(l => l.EndsWith(" Plugin disposed")).Select(l => l.Split(' ')[0]));
                Assert.Contains(log, l => l.StartsWith("OrchestratorFromListDispose Scene Orchestrator"));
            }
            finally
            {
                Application.logMessageReceived -= record;
                Directory.SetCurrentDirectory(workingFolder);
            }
        }
    }
}
