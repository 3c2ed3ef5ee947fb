// The Training Manager (product TM, Mode.TrainingManager), the exercise editor, as the host builds what its Unity assets
// hold: the TM product's FSM with its configuration menu, and what the editor scene adds to "SimulationScene" in TM mode.
//
// The TM product's FSM (prefab Product_SimulatorFsmPrefabName of product_config_TM.xml; ProductConfigurator sends it
// "StartSimulator", or "StartTMSimulator" once ./TrainingManager holds .tm files, which the editor saves there):
//   Start -StartSimulator, StartTMSimulator-> SystemCheck -FINISHED-> CheckSim -CONTINUE-> ConfigMenu (the start-up checks)
//   SystemCheck, CheckSim -CHECK_FAILED-> CheckFailed: the refusal's popup; the FSM stops there.
//   ConfigMenu shows the configuration menu (a child of the FSM, hidden until then): the wizard of the exercise
//   (WizardPagesController), its "open editor" button (OpenEditorController) and TMConfigMenu, which saves the exercise
//   and loads the editor scene ("SimulationScene") additively; the FSM stays in ConfigMenu while the editor runs.
//   The wizard's close popup (its confirm button) quits the application: the scenes go, and the scene orchestrator,
//   destroyed, finalizes the editor's scene services and disposes its plugins.
// ErrorHandler's "gOnError": before the checks, Start -> StartError (a popup where the FSM stops); after them,
// ConfigMenu -> Error, a popup whose ACCEPT leads to BackToConfigMenu (the editor scene unloads) -> ConfigMenu.
//
// The editor scene: SimulationSceneInstaller in TM mode binds the TM plugins and lists (TMLoaderPlugin, the TM's
// orchestrator configuration and scene initialization order); the scene's installers with a TM branch do their part
// (DataBusInstaller, TrafficInstaller, AWSCameraInstaller, which leaves the camera to the TM's); TrainingManagerSceneInstaller
// binds the editor's scene service from its prefab and TrainingManagerCameraInstaller the editor camera service.
// The editor has no exercise session: the scene's OrchestratorHelper (in place of the simulation's FSM) starts the
// scene orchestrator and hides the menu screens when it has loaded.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using RouteCreator;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        // The TM product's FSM prefab under its name, with its configuration menu. Behind the licence checks (a caller
        // in code only), the start leads to the configuration menu.
        public static GameObject TrainingManagerFsmPrefab(string prefabName, bool behindLicenceChecks)
        {
            var prefab = UnityHost.CreatePrefab(prefabName);
            var configMenu = TrainingManagerEditor.ConfigMenu(prefab.transform);

            var fsm = new FsmBuilder();
            StartAndChecks(fsm, behindLicenceChecks, "ConfigMenu");
            fsm.State("ConfigMenu", new FsmStateAction[] { Action<ActivateGameObject>(a =>
                {
                    a.gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = configMenu } };
                    a.activate = new FsmBool { Value = true };
                }) },
                "gOnError", "Error");
            fsm.State("Error", new FsmStateAction[] { Popup(fsm, true, "ACCEPT") }, "ACCEPT", "BackToConfigMenu");
            fsm.State("BackToConfigMenu", new FsmStateAction[] { new OrchestratorOnMenuAction() }, "FINISHED", "ConfigMenu", "gOnError", "Error");

            prefab.AddComponent<PlayMakerFSM>().Fsm = fsm.Build(prefabName, "Start");
            prefab.AddComponent<TellaDor.PlayMaker.PlayMakerFsmInjector>();
            return prefab;
        }
    }

    public static class TrainingManagerEditor
    {
        public const string ConfigMenuName = "TMConfigMenu";

        // The configuration menu (hidden until the TM's FSM shows it) and the TM's dialog, under parent: the menu holds
        // TMConfigMenu and the wizard (its pages are not built: the test edits the exercise as they do), and the
        // "open editor" button; the dialog, the information popup and the confirmation dialog with its two buttons.
        public static GameObject ConfigMenu(Transform parent)
        {
            var dialog = RuntimeDialog(parent);

            var menu = Child(parent, ConfigMenuName);
            menu.SetActive(false);
            var configMenu = menu.AddComponent<TMConfigMenu>();

            var wizard = menu.AddComponent<WizardPagesController>();
            wizard.PreviousButton = Button(menu.transform, "PreviousButton");
            wizard.NextButton = Button(menu.transform, "NextButton");
            wizard.SaveButton = Button(menu.transform, "SaveButton");
            wizard.Pages = new WizardPage[0];
            wizard.SummaryPanel = Child(menu.transform, "SummaryPanel");
            TellaDorHost.SetSerializedField(wizard, "pageTitle", Child(menu.transform, "PageTitle").AddComponent<TextMeshProUGUI>());
            TellaDorHost.SetSerializedField(wizard, "runtimeDialog", dialog);

            wizard.OpenEditorButton = Button(menu.transform, "OpenEditorButton");
            var openEditor = wizard.OpenEditorButton.gameObject.AddComponent<OpenEditorController>();
            TellaDorHost.SetSerializedField(openEditor, "tmConfigMenu", configMenu);
            TellaDorHost.SetSerializedField(openEditor, "runtimeDialog", dialog);
            return menu;
        }

        internal static TMRuntimeDialog RuntimeDialog(Transform parent)
        {
            var dialogObject = Child(parent, "TMRuntimeDialog");
            var dialog = dialogObject.AddComponent<TMRuntimeDialog>();
            var popup = InfoPopup(dialogObject.transform, "Popup");
            var confirmation = InfoPopup(dialogObject.transform, "Dialog");
            TellaDorHost.SetSerializedField(dialog, "popup", popup);
            TellaDorHost.SetSerializedField(dialog, "dialog", confirmation);
            TellaDorHost.SetSerializedField(dialog, "confirmButton", Button(confirmation.transform, "ConfirmButton"));
            TellaDorHost.SetSerializedField(dialog, "cancelButton", Button(confirmation.transform, "CancelButton"));
            return dialog;
        }

        // A popup with its title, subtitle, content and icon, hidden until shown.
        internal static InfoPopupController InfoPopup(Transform parent, string name)
        {
            var popupObject = Child(parent, name);
            popupObject.SetActive(false);
            var popup = popupObject.AddComponent<InfoPopupController>();
            TellaDorHost.SetSerializedField(popup, "title", Child(popupObject.transform, "Title").AddComponent<TextMeshProUGUI>());
            TellaDorHost.SetSerializedField(popup, "subtitle", Child(popupObject.transform, "Subtitle").AddComponent<TextMeshProUGUI>());
            TellaDorHost.SetSerializedField(popup, "content", Child(popupObject.transform, "Content").AddComponent<TextMeshProUGUI>());
            TellaDorHost.SetSerializedField(popup, "icon", Child(popupObject.transform, "Icon").AddComponent<Image>());
            return popup;
        }

        // A button with its image (its target graphic).
        internal static Button Button(Transform parent, string name)
        {
            var buttonObject = Child(parent, name);
            var button = buttonObject.AddComponent<Button>();
            button.image = buttonObject.AddComponent<Image>();
            return button;
        }

        // A GameObject of the prefab under parent.
        internal static GameObject Child(Transform parent, string name)
        {
            var child = UnityHost.CreatePrefab(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        // What the editor scene adds in TM mode to the simulation scene's context: the editor's scene installer with
        // the prefabs it binds from (the editor's scene service, the mouse-to-scene input, the add-item panel, the
        // route creators) and the Resources it names, and the editor camera's installer with its logic camera template.
        public static void AddInstallers(GameObject contextObject, SceneContext context)
        {
            TellaDorHost.AddPrefabResource<TMRuntimeMenu>("TMRuntimeMenu");

            var editor = contextObject.AddComponent<TrainingManagerSceneInstaller>();
            TellaDorHost.SetSerializedField(editor, "_trainingManagerServicePrefab", TellaDorHost.Prefab<TrainingManagerEditorSceneService>("TrainingManagerEditorSceneService"));
            TellaDorHost.SetSerializedField(editor, "_trainingManagerInputToEntitiesPrefab", TellaDorHost.Prefab<TMInputToEntitiesManager>("TMInputToEntitiesManager"));
            TellaDorHost.SetSerializedField(editor, "_createOnScenePanel", TellaDorHost.Prefab<AddItemController>("CreateOnScenePanel"));
            TellaDorHost.SetSerializedField(editor, "userVehicleRoutePrefab", Routes.RouteCreatorPrefab("UserVehicleRoute"));
            TellaDorHost.SetSerializedField(editor, "trafficRoutePrefab", Routes.RouteCreatorPrefab("TrafficRoute"));

            var camera = contextObject.AddComponent<TrainingManagerCameraInstaller>();
            camera.LogicCameraTemplate = TellaDorHost.Prefab<LogicCamera>("TMLogicCamera");
            // The editor's camera is the logic camera's own (the editor's clicks on the scene raycast from it).
            camera.LogicCameraTemplate.gameObject.AddComponent<Camera>();

            context.Installers.AddRange(new MonoInstaller[] { editor, camera });

            new GameObject("OrchestratorHelper").AddComponent<OrchestratorHelper>();
            Routes.AddEditorObjects(contextObject, context);
            HudMenus.AddEditorPanels();
        }
    }
}
