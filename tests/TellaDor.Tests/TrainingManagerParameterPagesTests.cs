using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TellaDor.Tests
{
    // The Training Manager's wizard's parameter pages, behind the checks: the general page's weather, a toggle per
    // weather that the product's exercise offers, written to the exercise's parameters and saved to the .tm file.
    public class TrainingManagerParameterPagesTests
    {
        // The parameter pages: a new exercise (the start page's button) takes the first weather; the user picks
        // rainy on the wizard's general page; unticking the only ticked weather (a row cannot be left without one) ticks
        // it again; the .tm file that the save button saves loads back rainy, ticked; a new exercise ticks the first.
        [Fact]
        public void TheWeatherPickedOnTheWizardIsWrittenToTheExerciseAndItsTmFile()
        {
            TrainingManagerWizardTests.WithConfigMenu((program, editor, menu) =>
            {
                var wizard = menu.GetComponent<WizardPagesController>();
                TrainingManagerWizardTests.Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                // Next moves from the start page to the general page, which is the page holding
                // the weather row.
                TrainingManagerWizardTests.Click(wizard.NextButton);
                Assert.True(wizard.Pages[1].Enabled);

                var weather = wizard.Pages[1].GetComponentInChildren<ToggleGroupController>();
                Assert.Equal(new[] { "SUNNY", "CLOUDY", "RAINY" }, weather.Options.Select(o => o.name));
                Assert.Equal(new[] { "weather_type_sunny", "weather_type_cloudy", "weather_type_rainy" }, weather.Options.Select(o => o.GetComponentInChildren<TextMeshProUGUI>().text));
                Assert.Equal(new[] { "SUNNY" }, editor.Exercise.Parameters.Single(p => p.key == "WEATHER_TYPE").values);

                var rainy = weather.Options[2];
                Click(rainy);
                Assert.Equal(new[] { false, false, true }, weather.Options.Select(o => o.isOn));
                Assert.Equal(new[] { "RAINY" }, editor.Exercise.Parameters.Single(p => p.key == "WEATHER_TYPE").values);
                // A second click on the only ticked option must leave it ticked and leave the
                // parameter unchanged.
                Click(rainy);
                Assert.True(rainy.isOn);
                Assert.Equal(new[] { "RAINY" }, editor.Exercise.Parameters.Single(p => p.key == "WEATHER_TYPE").values);

                TrainingManagerWizardTests.Click(wizard.SaveButton);
                var path = editor.ExercisePath;
                Assert.Contains("RAINY", File.ReadAllText(path));
                // Going back and starting a new exercise resets the same toggle group to the first
                // weather; the check after loading then proves that the load ticks the saved one.
                TrainingManagerWizardTests.Click(wizard.PreviousButton);
                TrainingManagerWizardTests.Click(TrainingManagerWizardTests.Button(wizard.Pages[0], "NewExerciseButton"));
                Assert.True(weather.Options[0].isOn);
                editor.LoadExerciseTemplate(path);
                Assert.Equal(new[] { "RAINY" }, editor.Exercise.Parameters.Single(p => p.key == "WEATHER_TYPE").values);
                Assert.Equal(new[] { false, false, true }, weather.Options.Select(o => o.isOn));
            });
        }

        // A user's click on an option: the toggle, then the option's click handler (the asset's event trigger on it).
        private static void Click(Toggle toggle)
        {
            toggle.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            // Calling OnPointerClick on the Toggle reaches only that component, not the event
            // trigger. The handler that the trigger would call, which writes the parameter, is
            // therefore invoked directly.
            toggle.GetComponent<ExerciseToggle>().OnPointerClick();
        }
    }
}
