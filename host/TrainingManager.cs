// The Training Manager (product TM, Mode.TrainingManager), the exercise editor, as the host builds what its Unity assets
// hold: the TM product's FSM with its configuration menu, and what the editor scene adds to "SimulationScene" in TM mode.
//
// The TM product's FSM (prefab Product_SimulatorFsmPrefabName of product_config_TM.xml; ProductConfigurator sends it
// "StartSimulator", or "StartTMSimulator" once ./TrainingManager holds .tm files, which the editor saves there):
//   Start -StartSimulator, StartTMSimulator-> SystemCheck -FINISHED-> CheckSim -CONTINUE-> LoadConfigMenu (the start-up checks)
//   SystemCheck, CheckSim -CHECK_FAILED-> CheckFailed: the refusal's popup; the FSM stops there.
//   LoadConfigMenu -FINISHED-> ConfigMenu: loads the TM's menu scene beside the starting scene (host/TrainingManagerParameterPages.cs).
//   ConfigMenu shows the configuration menu (the menu scene's, in the global variable gTMConfigMenu): the wizard of the exercise
//   (WizardPagesController), its "open editor" button (OpenEditorController) and TMConfigMenu, which saves the exercise
//   and loads the editor scene ("SimulationScene") additively; the FSM stays in ConfigMenu while the editor runs.
//   ConfigMenu -EDITOR_ESCAPE (the user presses the editor's escape, Training_Manager_Editor_Escape)-> LeaveEditor (the
//   editor scene unloads) -RELEASED (the escape released)-> ConfigMenu, which shows the menu again, whose save button
//   saves the exercise that the editor changed.
//   The wizard's close popup (its confirm button) quits the application: the scenes go, and the scene orchestrator,
//   destroyed, finalizes the editor's scene services and disposes its plugins.
// ErrorHandler's "gOnError": before the checks, Start -> StartError (a popup where the FSM stops); after them,
// ConfigMenu, LeaveEditor -> Error, a popup whose ACCEPT leads to BackToConfigMenu (the editor scene unloads) -> ConfigMenu.
//
// The editor scene: SimulationSceneInstaller in TM mode binds the TM plugins and lists (TMLoaderPlugin, the TM's
// orchestrator configuration and scene initialization order); the scene's installers with a TM branch do their part
// (DataBusInstaller, TrafficInstaller, AWSCameraInstaller, which leaves the camera to the TM's); TrainingManagerSceneInstaller
// binds the editor's scene service from its prefab (with the undo and redo buttons) and TrainingManagerCameraInstaller
// the editor camera service. The editor has no exercise session: the scene's OrchestratorHelper (in place of the
// simulation's FSM) starts the scene orchestrator and hides the menu screens when it has loaded.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using RouteCreator;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEditor.Events;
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
            var configMenu = TrainingManagerParameterPages.AddConfigMenuScene();

            var fsm = new FsmBuilder();
            StartAndChecks(fsm, behindLicenceChecks, "LoadConfigMenu");
            fsm.State("LoadConfigMenu", new FsmStateAction[] { Action<LoadLevel>(a =>
                {
                    a.levelName = new FsmString { Value = TrainingManagerParameterPages.ConfigMenuScene };
                    a.additive = true;
                }) },
                "FINISHED", "ConfigMenu");
            var escape = new FsmBool { Name = "EditorEscape" };
            fsm.State("ConfigMenu", new FsmStateAction[]
                {
                    Action<ActivateGameObject>(a =>
                    {
                        a.gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = configMenu };
                        a.activate = new FsmBool { Value = true };
                    }),
                    ButtonHeld(escape, RewiredActions.Training_Manager_Editor_Escape),
                    Test(escape, "EDITOR_ESCAPE", null)
                },
                "EDITOR_ESCAPE", "LeaveEditor", "gOnError", "Error");
            fsm.State("LeaveEditor", new FsmStateAction[]
                {
                    new OrchestratorOnMenuAction(),
                    ButtonHeld(escape, RewiredActions.Training_Manager_Editor_Escape),
                    Test(escape, null, "RELEASED")
                },
                "RELEASED", "ConfigMenu", "gOnError", "Error");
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

        // The configuration menu (shown when its scene loads) and the TM's dialog, under parent: the menu holds
        // TMConfigMenu and the wizard with its pages (the start, the title, description and time limit, the vehicle,
        // the goals, the infractions), its summary, and the "open editor" button; the dialog, the information popup
        // and the confirmation dialog with its two buttons. The buttons call what the menu's inspector wires: the
        // start page's new exercise button starts an exercise, activates the wizard and shows "open editor"; save
        // saves the exercise; "open editor" opens the editor on it.
        public static GameObject ConfigMenu(Transform parent)
        {
            var dialog = RuntimeDialog(parent);

            var menu = Child(parent, ConfigMenuName);
            var configMenu = menu.AddComponent<TMConfigMenu>();

            var wizard = menu.AddComponent<WizardPagesController>();
            wizard.PreviousButton = Button(menu.transform, "PreviousButton");
            wizard.NextButton = Button(menu.transform, "NextButton");
            wizard.SaveButton = Button(menu.transform, "SaveButton");
            UnityEventTools.AddPersistentListener(wizard.SaveButton.onClick, configMenu.SaveExerciseTemplate);
            wizard.Pages = WizardPages(menu.transform, dialog);
            wizard.SummaryPanel = TrainingManagerParameterPages.SummaryPanel(menu.transform, wizard.Pages);
            TellaDorHost.SetSerializedField(wizard, "pageTitle", Child(menu.transform, "PageTitle").AddComponent<TextMeshProUGUI>());
            TellaDorHost.SetSerializedField(wizard, "runtimeDialog", dialog);

            wizard.OpenEditorButton = Button(menu.transform, "OpenEditorButton");
            var openEditor = wizard.OpenEditorButton.gameObject.AddComponent<OpenEditorController>();
            TellaDorHost.SetSerializedField(openEditor, "tmConfigMenu", configMenu);
            TellaDorHost.SetSerializedField(openEditor, "runtimeDialog", dialog);
            UnityEventTools.AddPersistentListener(wizard.OpenEditorButton.onClick, openEditor.OpenEditor);

            var newExercise = Button(wizard.Pages[0].transform, "NewExerciseButton").onClick;
            UnityEventTools.AddPersistentListener(newExercise, configMenu.NewExercise);
            UnityEventTools.AddPersistentListener(newExercise, wizard.Activate);
            UnityEventTools.AddBoolPersistentListener(newExercise, wizard.OpenEditorButton.gameObject.SetActive, true);
            return menu;
        }

        // The wizard's pages, the first shown: the start page (no title), the exercise's title and description (both
        // required) with its time limit and weather, its vehicle, its goals and its infractions (each a list of rows,
        // made from a row prefab, that the page's add button adds to; the infractions' page also holds the points of
        // the student's licence).
        private static WizardPage[] WizardPages(Transform parent, TMRuntimeDialog dialog)
        {
            var start = Page(parent, "StartPage", "");
            start.gameObject.SetActive(true);

            var general = Page(parent, "GeneralPage", "locution_1185");
            var parameters = general.gameObject.AddComponent<GlobalExerciseParamsController>();
            parameters.TitleInputField = InputField(general.transform, "TitleInputField");
            parameters.TitleInputField.textComponent = Child(parameters.TitleInputField.transform, "Text").AddComponent<TextMeshProUGUI>();
            parameters.TitleVariableText = Child(general.transform, "TitleVariable").AddComponent<TextMeshProUGUI>();
            parameters.DescriptionInputField = InputField(general.transform, "DescriptionInputField");
            parameters.DescriptionInputField.textComponent = Child(parameters.DescriptionInputField.transform, "Text").AddComponent<TextMeshProUGUI>();
            parameters.DescriptionVariableText = Child(general.transform, "DescriptionVariable").AddComponent<TextMeshProUGUI>();
            parameters.Timer = Child(general.transform, "Timer").AddComponent<TimerController>();
            TellaDorHost.SetSerializedField(parameters.Timer, "infiniteTimeToggle", Child(parameters.Timer.transform, "InfiniteTimeToggle").AddComponent<Toggle>());
            TellaDorHost.SetSerializedField(parameters.Timer, "minutesInputField", InputField(parameters.Timer.transform, "MinutesInputField"));
            parameters.PreviewImage = Child(general.transform, "PreviewImage").AddComponent<Image>();
            parameters.PreviewImagePlaceholder = Child(general.transform, "PreviewImagePlaceholder");
            TellaDorHost.SetSerializedField(parameters, "runtimeDialog", dialog);
            TrainingManagerParameterPages.WeatherGroup(general);

            var vehicle = Page(parent, "VehiclePage", "vehicle_type_title");
            TrainingManagerParameterPages.VehicleGroups(vehicle);

            var goals = Page(parent, "GoalsPage", "locution_1190");
            var goalRow = UnityHost.CreatePrefab("GoalRow");
            var goal = goalRow.AddComponent<GoalConfController>();
            goal.Title = InputField(goalRow.transform, "Title");
            goal.Repetitions = InputField(goalRow.transform, "Repetitions");
            TellaDorHost.SetSerializedField(goal, "deleteButton", Button(goalRow.transform, "DeleteButton"));
            var goalsConfig = goals.gameObject.AddComponent<GoalsConfigController>();
            TellaDorHost.SetSerializedField(goalsConfig, "goalPrefab", goalRow);
            TellaDorHost.SetSerializedField(goalsConfig, "goalsParent", Child(goals.transform, "Goals").transform);
            UnityEventTools.AddPersistentListener(Button(goals.transform, "AddGoalButton").onClick, goalsConfig.AddGoal);

            var infractions = Page(parent, "InfractionsPage", "locution_1191");
            var infractionRow = UnityHost.CreatePrefab("InfractionRow");
            var infraction = infractionRow.AddComponent<InfractionConfController>();
            infraction.InfractionDropdown = Child(infractionRow.transform, "InfractionDropdown").AddComponent<TMP_Dropdown>();
            infraction.Points = InputField(infractionRow.transform, "Points");
            TellaDorHost.SetSerializedField(infraction, "deleteButton", Button(infractionRow.transform, "DeleteButton"));
            var infractionsConfig = infractions.gameObject.AddComponent<InfractionsConfigController>();
            TellaDorHost.SetSerializedField(infractionsConfig, "infractionPrefab", infractionRow);
            TellaDorHost.SetSerializedField(infractionsConfig, "infractionsParent", Child(infractions.transform, "Infractions").transform);
            TellaDorHost.SetSerializedField(infractionsConfig, "totalLicensePointsInputField", InputField(infractions.transform, "TotalLicensePoints"));
            UnityEventTools.AddPersistentListener(Button(infractions.transform, "AddInfractionButton").onClick, infractionsConfig.AddInfraction);

            return new[] { start, general, vehicle, goals, infractions };
        }

        // A wizard page with its title's locution, hidden until the wizard shows it.
        private static WizardPage Page(Transform parent, string name, string title)
        {
            var pageObject = Child(parent, name);
            pageObject.SetActive(false);
            var page = pageObject.AddComponent<WizardPage>();
            TellaDorHost.SetSerializedField(page, "title", title);
            return page;
        }

        private static TMP_InputField InputField(Transform parent, string name)
        {
            return Child(parent, name).AddComponent<TMP_InputField>();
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

        // The panel that opens where the user clicks on the scene to add an item there: its menus of assets (a cone and a
        // barrier), of LogSim assets (the forklift's cone and post) and of indications (a halo), each a button a prefab of
        // the item.
        private static GameObject AddItemPanel()
        {
            var prefab = TellaDorHost.Prefab<AddItemController>("CreateOnScenePanel");
            var panel = UIObject(prefab.transform, "Panel");
            TellaDorHost.SetSerializedField(prefab.GetComponent<AddItemController>(), "panel", panel);
            AssetsMenu<AssetsPanelController>(panel.transform, "AssetsMenu", Item<AssetController>("Cone"), Item<AssetController>("Barrier"));
            AssetsMenu<LogSimAssetsPanelController>(panel.transform, "LogSimAssetsMenu", Item<LogSimAssetController>("Cone_PF"), Item<LogSimAssetController>("SMB_Exercise_PF_TM"));
            AssetsMenu<IndicationsPanelController>(panel.transform, "IndicationsMenu", Indication("Halo"));
            return prefab;
        }

        // An indication prefab: an item whose model is a mesh (its halo's material) and whose options hold the vertical
        // toggle.
        private static GameObject Indication(string name)
        {
            var item = Item<IndicationController>(name);
            item.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = name };
            var controller = item.GetComponentInChildren<IndicationController>();
            TellaDorHost.SetSerializedField(controller, "verticalToggle", ItemToggle(controller.transform, "VerticalToggle"));
            return item;
        }

        // A toggle of an item's options, with the controller that changes its background.
        internal static Toggle ItemToggle(Transform parent, string name)
        {
            var toggle = Child(parent, name).AddComponent<Toggle>();
            var toggleController = toggle.gameObject.AddComponent<ItemToggleController>();
            TellaDorHost.SetSerializedField(toggleController, "toggle", toggle);
            TellaDorHost.SetSerializedField(toggleController, "background", toggle.gameObject.AddComponent<Image>());
            return toggle;
        }

        // A menu of items: a button (named after its item's locution) under its panel for each item prefab.
        private static void AssetsMenu<T>(Transform parent, string name, params GameObject[] items) where T : AssetsPanelController
        {
            var menuObject = Child(parent, name);
            var menu = menuObject.AddComponent<T>();
            var panel = UIObject(menuObject.transform, name + "Panel");
            TellaDorHost.SetSerializedField(menu, "panel", panel);
            menu.ItemsParent = panel.transform;
            menu.assetsList = ScriptableObject.CreateInstance<AssetsList>();
            menu.assetsList.Sublists = new System.Collections.Generic.List<AssetsList>();
            menu.assetsList.list = new System.Collections.Generic.List<ScriptableUI>();
            foreach (var item in items)
            {
                var entry = ScriptableObject.CreateInstance<ScriptableUI>();
                entry.Name = item.name;
                entry.Prefab = item;
                menu.assetsList.list.Add(entry);
            }

            menu.buttonPrefab = UnityHost.CreatePrefab("ItemButton");
            menu.buttonPrefab.AddComponent<RectTransform>();
            menu.buttonPrefab.AddComponent<Button>().image = menu.buttonPrefab.AddComponent<Image>();
            Child(menu.buttonPrefab.transform, "Text").AddComponent<TextMeshProUGUI>();
            var itemButton = menu.buttonPrefab.AddComponent<ItemButtonController>();
            TellaDorHost.SetSerializedField(itemButton, "icon", Child(menu.buttonPrefab.transform, "Icon").AddComponent<Image>());
            TellaDorHost.SetSerializedField(itemButton, "subpanelArrow", Child(menu.buttonPrefab.transform, "SubpanelArrow").AddComponent<Image>());
        }

        // An item prefab that the editor places: its model (the root, with the registry's GUID, whose click shows the
        // options) and, under it, its controller T with its options panel (name, enabled) and its scripts' panel (no
        // tabs: scripts are Mojo's).
        private static GameObject Item<T>(string name) where T : ItemController
        {
            var item = UnityHost.CreatePrefab(name);
            item.AddComponent<TellaDor.Services.Registry.RegistrableIdentity>().GUID = "guid-" + name;
            item.AddComponent<ShowOptionsPanelOnClick>();
            var controllerObject = Child(item.transform, "Controller");
            var controller = controllerObject.AddComponent<T>();
            ItemPanels(controller);
            TellaDorHost.SetSerializedField(controller, "enableToggle", ItemToggle(controllerObject.transform, "EnableToggle"));
            return item;
        }

        // The pallet prefab that the editor places: its controller on the root, with the type dropdown and a
        // placeholder for each pallet type.
        public static GameObject Pallet()
        {
            var pallet = UnityHost.CreatePrefab("Pallet");
            var controller = pallet.AddComponent<TMPalletController>();
            ItemPanels(controller);
            TellaDorHost.SetSerializedField(controller, "typeDropdown", Child(pallet.transform, "TypeDropdown").AddComponent<TMP_Dropdown>());
            var placeholders = new System.Collections.Generic.List<GameObject>();
            foreach (var type in System.Enum.GetNames(typeof(TMPalletController.PalletType)))
            {
                var placeholder = UnityHost.CreatePrefab("Pallet" + type);
                placeholder.AddComponent<TMSpecialComponents>();
                placeholders.Add(placeholder);
            }
            TellaDorHost.SetSerializedField(controller, "placeholders", placeholders);
            return pallet;
        }

        // What every item controller has: its options panel (hidden), its edit subpanel, its name field (whose end of
        // edit renames the item) and display, and its scripts' panel.
        private static void ItemPanels(ItemController controller)
        {
            var panel = UIObject(controller.transform, "OptionsPanel");
            panel.SetActive(false);
            TellaDorHost.SetSerializedField(controller, "panel", panel);
            TellaDorHost.SetSerializedField(controller, "editSubpanel", UIObject(panel.transform, "EditSubpanel").GetComponent<RectTransform>());
            var name = InputField(panel.transform, "InternVariable");
            UnityEventTools.AddVoidPersistentListener(name.onEndEdit, (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), controller, "SetName"));
            TellaDorHost.SetSerializedField(controller, "internVariable", name);
            TellaDorHost.SetSerializedField(controller, "nameDisplay", Child(controller.transform, "NameDisplay").AddComponent<TextMeshProUGUI>());
            var mojo = Child(panel.transform, "MojoPanel").AddComponent<MojoPanelController>();
            TellaDorHost.SetSerializedField(mojo, "tabs", new MojoPanelController.ButtonTabDictionary());
            TellaDorHost.SetSerializedField(controller, "mojoController", mojo);
        }

        // A UI object (a RectTransform) of the prefab under parent.
        internal static GameObject UIObject(Transform parent, string name)
        {
            var uiObject = UnityHost.CreatePrefab(name);
            uiObject.AddComponent<RectTransform>();
            uiObject.transform.SetParent(parent, false);
            return uiObject;
        }

        // A GameObject of the prefab (or of the scene) under parent.
        internal static GameObject Child(Transform parent, string name)
        {
            // Under a scene's object (the TM's menu scene), an object of that scene.
            var child = parent != null && parent.gameObject.scene.IsValid() ? new GameObject(name) : UnityHost.CreatePrefab(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        // The editor's scene service with its undo and redo buttons.
        private static GameObject EditorSceneServicePrefab()
        {
            var prefab = TellaDorHost.Prefab<TrainingManagerEditorSceneService>("TrainingManagerEditorSceneService");
            var service = prefab.GetComponent<TrainingManagerEditorSceneService>();
            UnityEventTools.AddPersistentListener(Button(prefab.transform, "UndoButton").onClick, service.Undo);
            UnityEventTools.AddPersistentListener(Button(prefab.transform, "RedoButton").onClick, service.Redo);
            return prefab;
        }

        // What the editor scene adds in TM mode to the simulation scene's context: the editor's scene installer with
        // the prefabs it binds from (the editor's scene service, the mouse-to-scene input, the add-item panel, the
        // route creators) and the Resources it names, and the editor camera's installer with its logic camera template.
        public static void AddInstallers(GameObject contextObject, SceneContext context)
        {
            TellaDorHost.AddPrefabResource<TMRuntimeMenu>("TMRuntimeMenu");

            var editor = contextObject.AddComponent<TrainingManagerSceneInstaller>();
            TellaDorHost.SetSerializedField(editor, "_trainingManagerServicePrefab", EditorSceneServicePrefab());
            TellaDorHost.SetSerializedField(editor, "_trainingManagerInputToEntitiesPrefab", TellaDorHost.Prefab<TMInputToEntitiesManager>("TMInputToEntitiesManager"));
            TellaDorHost.SetSerializedField(editor, "_createOnScenePanel", AddItemPanel());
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
