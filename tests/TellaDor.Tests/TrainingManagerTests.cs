using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    // The Training Manager editor (TrainingManagerEditorGlobalService): creates, saves and loads back a .tm exercise, and its item rules.
    public class TrainingManagerTests
    {
        // Starts the program as the Training Manager (the shipped product TM, whose root is TM, on the base product ST) with
        // its working folder in a temporary folder (the editor saves under ./TrainingManager), and runs body with the editor.
        private static void WithEditor(System.Action<TrainingManagerEditorGlobalService> body)
        {
            var data = TempDataFolder.CopyOfData("TM");
            var workingFolder = Directory.GetCurrentDirectory();
            // The editor saves under ./TrainingManager, so each run works in a fresh temporary
            // folder; the finally puts the old one back even when body throws.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            try
            {
                UnityHost.Reset();
                TellaDorHost.Start(data);
                // Body runs only once the editor service reports ready; past the 600 limit the
                // test fails here.
                Assert.True(UnityHost.RunUntil(() => ProjectContext.HasInstance
                    && ProjectContext.Instance.Container.Resolve<ITrainingManagerEditorGlobalService>().IsServiceReady, 600));
                body((TrainingManagerEditorGlobalService)ProjectContext.Instance.Container.Resolve<ITrainingManagerEditorGlobalService>());
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
            }
        }

        // Behind the checks, a new exercise (the start page's button) saved with the menu's save button.
        [Fact]
        public void ANewExerciseIsSavedToATmFileAndLoadsBack()
        {
            TrainingManagerWizardTests.WithConfigMenu((program, editor, menu) =>
            {
                var saved = 0;
                var loaded = 0;
                editor.OnSaveExerciseTemplateSuccess += () => saved++;
                editor.OnLoadExerciseTemplateSuccess += () => loaded++;
                var wizard = menu.GetComponent<WizardPagesController>();
                TrainingManagerWizardTests.Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                // Taken before the second new exercise replaces the exercise, to compare with the
                // loaded one.
                var id = editor.Exercise.Id;
                editor.Title = "Parking";
                editor.AddExerciseParam("SCENARIO", "City");
                editor.TMAssetsManager.AddOrModify("Cone", "guid-cone", new Vector3(1, 0, 2), Vector3.zero, Vector3.one, true);
                editor.AddOrModifyExerciseLocution("Parking", "Aparcar en línea", true);

                TrainingManagerWizardTests.Click(wizard.SaveButton);
                var path = Path.Combine("TrainingManager", id + ".tm");
                Assert.Equal(path, editor.ExercisePath);
                // A new exercise before loading, so the checks below pass only through the loaded
                // file.
                TrainingManagerWizardTests.Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                editor.LoadExerciseTemplate(path);

                // One save and one load: the second new exercise raises neither event.
                Assert.Equal((1, 1), (saved, loaded));
                Assert.Equal(id, editor.Exercise.Id);
                Assert.Equal("Parking", editor.Title);
                Assert.Equal("City", editor.GetExerciseParam("SCENARIO"));
                // Not set by the test: these are the new exercise's own product, country and
                // language.
                Assert.Equal(("ST", "MX", "es-MX"), (editor.Exercise.TrainingManagerExercise.Product, editor.Exercise.TrainingManagerExercise.Country, editor.Exercise.TrainingManagerExercise.Language));
                var cone = Assert.Single(editor.Exercise.TrainingManagerExercise.Assets);
                // The asset is named from its prefab plus the first free index.
                Assert.Equal(("Cone_0", "Cone", new Vector3(1, 0, 2)), (cone.Name, cone.Prefab, cone.Position));
                Assert.Equal("Aparcar en línea", editor.GetLocution("Parking").Text);
            });
        }

        [Fact]
        public void AssetsGetFreeNamesAndValidationReportsRepeatedAssetNamesAndGoals()
        {
            WithEditor(editor =>
            {
                editor.CreateExerciseTemplate();
                var assets = editor.TMAssetsManager;
                var first = assets.AddOrModify("Cone", "guid-cone", Vector3.zero, Vector3.zero, Vector3.one, true);
                var second = assets.AddOrModify("Cone", "guid-cone", Vector3.zero, Vector3.zero, Vector3.one, true);
                assets.DeleteItem(first);
                var third = assets.AddOrModify("Cone", "guid-cone", Vector3.zero, Vector3.zero, Vector3.one, true);
                // Cone_0 and Cone_1 are given; deleting Cone_0 frees that name, so the third takes
                // Cone_0 again and is listed after Cone_1.
                Assert.Equal(new[] { "Cone_1", "Cone_0" }, editor.Exercise.TrainingManagerExercise.Assets.Select(a => a.Name));
                Assert.Equal(0, editor.ValidateExercise());

                var renamed = new TMAsset { Id = third, Name = "Cone_1", Prefab = "Cone" };
                // The same Id replaces the third asset, so the count stays 2; the repeated name
                // gives 10.
                assets.AddOrModify(renamed);
                Assert.Equal(2, editor.Exercise.TrainingManagerExercise.Assets.Count);
                Assert.Equal(10, editor.ValidateExercise());

                // With the name clash gone, two goals aliased Park give 11.
                assets.DeleteItem(second);
                editor.Exercise.TrainingManagerExercise.AddGoals(new List<TMGoal> { new TMGoal { Alias = "Park" }, new TMGoal { Alias = "Park" } });
                Assert.Equal(11, editor.ValidateExercise());
            });
        }
    }
}
