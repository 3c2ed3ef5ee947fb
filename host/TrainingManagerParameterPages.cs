// The Training Manager's configuration menu as its scene holds it, and its parameter pages: the menu's toggle groups
// (ToggleGroupController) fill their options and look up each option's label while they are injected, which only finds
// objects that are shown then, and read the values that the TM's global service has after the global initialization.
// A prefab instantiated by Zenject is injected hidden, so the menu is not a child of the TM's FSM prefab but an object
// of the TM's menu scene ("TMConfigMenu"), which the FSM loads after the checks (LoadConfigMenu): the menu is shown when
// the scene's context injects it; the wizard's awake event (wired in the scene) hides its pages after the first. The
// scene puts its menu in the global FSM variable gTMConfigMenu, which the FSM's ConfigMenu state shows again when the
// user comes back from the editor. The general page holds the exercise's weather, a toggle per value that the
// product's exercise offers (WEATHER_TYPE). TMDialogManager, which the toggle groups listen to, is the prefab resource
// that GlobalInstaller binds, with its own TM dialog.
using System.Linq;
using HutongGames.PlayMaker;
using TMPro;
using TrainingManager.UI;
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

        // The weather's toggle group on a wizard page (shown until the wizard hides it): its options' panel, their group
        // and the option prefab, a toggle with its icon and label.
        internal static void WeatherGroup(WizardPage page)
        {
            page.gameObject.SetActive(true);
            var group = TrainingManagerEditor.Child(page.transform, "WeatherType");
            var toggles = group.AddComponent<ToggleGroupController>();
            toggles.ParamToPopulate = "WEATHER_TYPE";
            toggles.ChildPanel = TrainingManagerEditor.Child(group.transform, "Options");
            toggles.ToggleGroup = group.AddComponent<ToggleGroup>();
            // The code keeps one option ticked itself (ExerciseToggle) and unticks them all on a new exercise.
            toggles.ToggleGroup.allowSwitchOff = true;
            toggles.OnSelectedEvent = new ExerciseParameterEvent();
            TellaDorHost.SetSerializedField(toggles, "toggleIconDic", new ToggleIconDictionary());

            var option = UnityHost.CreatePrefab("ParamToggle");
            var exerciseToggle = option.AddComponent<ExerciseToggle>();
            exerciseToggle.Toggle = option.AddComponent<Toggle>();
            exerciseToggle.Icon = TrainingManagerEditor.Child(option.transform, "Icon").AddComponent<Image>();
            exerciseToggle.Label = TrainingManagerEditor.Child(option.transform, "Label").AddComponent<TextMeshProUGUI>();
            toggles.ToggleItem = exerciseToggle.Toggle;
        }
    }
}
