// The Training Manager's configuration menu as its scene holds it, and its parameter pages: the menu's toggle groups
// (ToggleGroupController) fill their options and look up each option's label while they are injected, which only finds
// objects that are shown then, and read the values that the TM's global service has after the global initialization.
// A prefab instantiated by Zenject is injected hidden, so the menu is not a child of the TM's FSM prefab but an object
// of the TM's menu scene ("TMConfigMenu"), which the FSM loads after the checks (LoadConfigMenu): the menu is shown when
// the scene's context injects it; the wizard's awake event (wired in the scene) hides its pages after the first. The
// scene puts its menu in the global FSM variable gTMConfigMenu, which the FSM's ConfigMenu state shows again when the
// user comes back from the editor. The general page holds the exercise's weather, a toggle per value that the
// product's exercise offers (WEATHER_TYPE); the vehicle page the vehicle, its transmission and its driving aids; the
// summary beside the pages what they set. TMDialogManager, which the toggle groups and the driving aids listen to, is
// the prefab resource that GlobalInstaller binds, with its own TM dialog.
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using TMPro;
using TrainingManager.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Host
{
    public static class TrainingManagerParameterPages
    {
        public const string ConfigMenuScene = "TMConfigMenu";

        // The global FSM variable that holds the menu of the loaded menu scene.
        private const string ConfigMenuVariable = "gTMConfigMenu";

        // Defines the TM's menu scene (which the TM's FSM loads beside the starting scene after the checks) and the
        // TMDialogManager prefab; returns the global FSM variable that holds the scene's configuration menu once built.
        public static FsmGameObject AddConfigMenuScene()
        {
            var dialogManager = TellaDorHost.Prefab<TMDialogManager>("TMDialogManager");
            TellaDorHost.SetSerializedField(dialogManager.GetComponent<TMDialogManager>(), "runtimeDialog", TrainingManagerEditor.RuntimeDialog(dialogManager.transform));
            UnityHost.AddResource("TMDialogManager", dialogManager);

            var configMenu = FsmVariables.GlobalVariables.GameObjectVariables.FirstOrDefault(v => v.Name == ConfigMenuVariable);
            if (configMenu == null)
            {
                configMenu = new FsmGameObject { Name = ConfigMenuVariable };
                FsmVariables.GlobalVariables.GameObjectVariables = FsmVariables.GlobalVariables.GameObjectVariables.Concat(new[] { configMenu }).ToArray();
            }
            configMenu.Value = null;
            UnityHost.AddScene(ConfigMenuScene, () =>
            {
                new GameObject("SceneContext").AddComponent<SceneContext>();
                var menu = TrainingManagerEditor.ConfigMenu(new GameObject("TMConfigMenuCanvas").transform);
                var wizard = menu.GetComponent<WizardPagesController>();
                wizard.OnAwake = new AwakeEvent();
                wizard.OnAwake.AddListener(() =>
                {
                    for (var i = 1; i < wizard.Pages.Length; i++)
                    {
                        wizard.Pages[i].Enabled = false;
                    }
                });
                configMenu.Value = menu;
            });
            return configMenu;
        }

        // The weather's toggle group on a wizard page (shown until the wizard hides it).
        internal static void WeatherGroup(WizardPage page)
        {
            page.gameObject.SetActive(true);
            ToggleGroup(TrainingManagerEditor.Child(page.transform, "WeatherType"), "WEATHER_TYPE", "weather_type_title");
        }

        // The vehicle page (shown until the wizard hides it): the groups of the vehicle's and the transmission's
        // options and of the advanced vehicle configuration (the driving aids, each a toggle) under their holder's
        // ParamGroupController, which hides a group with nothing to offer. A vehicle picked shows the aids that its
        // entry of the vehicle database has on board (GetVehicleParams).
        internal static void VehicleGroups(WizardPage page)
        {
            page.gameObject.SetActive(true);
            var holder = TrainingManagerEditor.Child(page.transform, "ParamGroups");
            var vehicle = ToggleGroup(TrainingManagerEditor.Child(holder.transform, "VehicleType"), "VEHICLE_TYPE", "vehicle_type_title");
            var transmission = ToggleGroup(TrainingManagerEditor.Child(holder.transform, "TransmissionType"), "TRANSMISSION_TYPE", "transmission_type_title");

            var advanced = TrainingManagerEditor.Child(holder.transform, "AdvancedConfig").AddComponent<AdvancedVehicleConfig>();
            advanced.ChildPanel = TrainingManagerEditor.Child(advanced.transform, "Options");
            advanced.ToggleItem = OptionPrefab().Toggle;
            advanced.TitleText = Title(advanced.transform, "Advanced configuration");
            advanced.OnToggleValueChanged = new AdvancedConfigEvent();
            TellaDorHost.SetSerializedField(advanced, "toggleIconDic", new ToggleIconDictionary());
            UnityEventTools.AddVoidPersistentListener(vehicle.OnSelectedEvent, advanced.GetVehicleParams);

            TellaDorHost.SetSerializedField(holder.AddComponent<ParamGroupController>(), "paramGroups",
                new List<GameObject> { vehicle.gameObject, transmission.gameObject, advanced.gameObject });
        }

        // A parameter's toggle group under its title: its options' panel, their group and the option prefab.
        private static ToggleGroupController ToggleGroup(GameObject group, string parameter, string title)
        {
            var toggles = group.AddComponent<ToggleGroupController>();
            toggles.ParamToPopulate = parameter;
            toggles.TitleText = Title(group.transform, title);
            toggles.ChildPanel = TrainingManagerEditor.Child(group.transform, "Options");
            toggles.ToggleGroup = group.AddComponent<ToggleGroup>();
            // The code keeps one option ticked itself (ExerciseToggle) and unticks them all on a new exercise.
            toggles.ToggleGroup.allowSwitchOff = true;
            toggles.OnToggleValueChanged = new ToggleGroupEvent();
            toggles.OnSelectedEvent = new ExerciseParameterEvent();
            TellaDorHost.SetSerializedField(toggles, "toggleIconDic", new ToggleIconDictionary());
            toggles.ToggleItem = OptionPrefab().Toggle;
            return toggles;
        }

        // The option prefab: a toggle with its icon and label.
        private static ExerciseToggle OptionPrefab()
        {
            var option = UnityHost.CreatePrefab("ParamToggle");
            var exerciseToggle = option.AddComponent<ExerciseToggle>();
            exerciseToggle.Toggle = option.AddComponent<Toggle>();
            exerciseToggle.Icon = TrainingManagerEditor.Child(option.transform, "Icon").AddComponent<Image>();
            exerciseToggle.Label = TrainingManagerEditor.Child(option.transform, "Label").AddComponent<TextMeshProUGUI>();
            return exerciseToggle;
        }

        private static TextMeshProUGUI Title(Transform parent, string text)
        {
            var title = TrainingManagerEditor.Child(parent, "Title").AddComponent<TextMeshProUGUI>();
            title.text = text;
            return title;
        }

        // The summary, which the wizard shows from the vehicle page on: the exercise's title, description and time
        // limit, a line for each toggle group and for the advanced vehicle configuration, and the goals and infractions
        // with their repetitions and points, each list under its section.
        internal static GameObject SummaryPanel(Transform parent, WizardPage[] pages)
        {
            var panel = TrainingManagerEditor.Child(parent, "SummaryPanel");
            panel.SetActive(false);
            var summary = panel.AddComponent<SummaryPanelController>();
            var general = pages.Select(p => p.GetComponent<GlobalExerciseParamsController>()).Single(p => p != null);
            TellaDorHost.SetSerializedField(summary, "titleText", general.TitleInputField.textComponent);
            TellaDorHost.SetSerializedField(summary, "descriptionText", general.DescriptionInputField.textComponent);
            foreach (var field in new[] { "summaryTitleText", "summaryDescriptionText", "summaryTimerText", "advancedConfigText" })
            {
                TellaDorHost.SetSerializedField(summary, field, Text(panel.transform, field));
            }
            var toggleGroups = new SummaryPanelController.ToggleSummaryDictionary();
            foreach (var group in pages.SelectMany(p => p.GetComponentsInChildren<ToggleGroupController>(true)))
            {
                toggleGroups.Add(group, Text(panel.transform, group.ParamToPopulate));
            }
            TellaDorHost.SetSerializedField(summary, "ToggleGroupDict", toggleGroups);
            TellaDorHost.SetSerializedField(summary, "advancedConfigGroup", pages.Select(p => p.GetComponentInChildren<AdvancedVehicleConfig>(true)).Single(a => a != null));

            TellaDorHost.SetSerializedField(summary, "goalSummaryPrefab", SummaryLinePrefab());
            TellaDorHost.SetSerializedField(summary, "goalsParent", TrainingManagerEditor.Child(TrainingManagerEditor.Child(panel.transform, "Goals").transform, "GoalsList"));
            TellaDorHost.SetSerializedField(summary, "goalsController", pages.Select(p => p.GetComponent<GoalsConfigController>()).Single(g => g != null));
            TellaDorHost.SetSerializedField(summary, "infractionSummaryPrefab", SummaryLinePrefab());
            TellaDorHost.SetSerializedField(summary, "infractionsParent", TrainingManagerEditor.Child(TrainingManagerEditor.Child(panel.transform, "Infractions").transform, "InfractionsList"));
            TellaDorHost.SetSerializedField(summary, "infractionsController", pages.Select(p => p.GetComponent<InfractionsConfigController>()).Single(i => i != null));
            return panel;
        }

        // A line of the summary's goals or infractions: its title and its repetitions (or points).
        private static GameObject SummaryLinePrefab()
        {
            var line = UnityHost.CreatePrefab("SummaryLine");
            var controller = line.AddComponent<GoalSummaryController>();
            controller.Title = Text(line.transform, "Title");
            controller.Repetitions = Text(line.transform, "Repetitions");
            return line;
        }

        private static TextMeshProUGUI Text(Transform parent, string name)
        {
            return TrainingManagerEditor.Child(parent, name).AddComponent<TextMeshProUGUI>();
        }
    }
}
