// What the project's menu and popup assets hold (Unity prefabs, not in the sources), built in code as host/Hud.cs builds
// the dashboards: the GUI service's event system (the menus select their buttons through it) with the project's input
// module (BabelInputModule: the menu actions move and submit the selected object), on the simulator's GUI manager and
// on the Training Manager's, its popups and the menu screens with their descriptors (HDES_*), each given by its screen
// the component that DescriptorsToHandler.xml pairs with it (the Common section, data/configuration/hud).
//
// The popups (the GUI service's popup keys): the default popup ("DefaultBlockPopupPrefab", SessionPopups) gets its
// title and message; the small popup (COM_Popup, with the separator that a popup without title hides), the interlude
// popup (COM_InterludePopup, its message and the seconds it has waited) and the infraction popup (its category's
// icon).
// The login screens: the CPF screen (HDES_CPFDigits: the digits that the product's Product_CPFDigits makes of the
// "CPFDigit" prefab, each a HUD_E_CPFDigit button) that the product's FSM shows in its LoginScreen state (PlayMaker's
// Call Method ChangeScreen with the student's CPF screen data: the digits go to the login FSM's gCPF, and StudentCPF to
// it), and the CIP screen (HDES_CIPLogin: the code's input field and accept button; the accept sends StudentCIP).
// The login screen has the content's version label (HSimBundleVersionLabel) and the login menu (HDES_LoginMenu, no
// component: its buttons do its work), whose configuration and update buttons are HFsmEventButtons (ConfigurationMenu,
// Update).
// The configuration menu (trigger "Configuration", what the login menu's configuration button shows): HDES_Configuration,
// the grid where HCOM_Configuration makes a button of each of the product's Product_ConfigurationParams (the HUD element
// of a ConfigurationParam that DefaultParameters.xml names: a HWID_ConfigurationParameterHSelectionButton with its title
// and value), its accept (HCOM_Configuration writes the values) and cancel buttons, which send BackToMenu; the common
// atlas gives the buttons their place's sprite, the vehicles' atlas the free practice's description its vehicles' images.
// The main menu (trigger "MainMenu", what the product FSM's MainMenu state shows): HDES_MainMenu (no component: its
// buttons do its work), the free practice, teaching plan and disconnect buttons, each a HFsmEventButton that sends its
// event to the product's FSM (FreePractice, TeachingPlan, LOGOUT), up and down going from one to the next, the first
// selected when it shows. The free practice's cancel and the teaching plan's back buttons send BackToMenu.
// The Training Manager editor's locutions panel (in the editor scene, a panel of its runtime menu): LocutionsController
// lists the exercise's locutions in its container, a row each (alias, text, delete button), and opens their dialog.
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.HUD.DataObject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudMenus
    {
        // The GUI service's triggers of the login screens, and their prefabs.
        public const string CpfLoginScreen = "CPFLogin";
        public const string CipLoginScreen = "CIPLogin";
        public const string CpfDigitPrefab = "CPFDigit";
        public const string ConfigurationScreen = "Configuration";
        public const string MainMenuScreen = "MainMenu";
        public const string ConfigurationButtonPrefab = "HUD_ConfigurationParameterButton";
        public const string CommonAtlas = "HUD_GP_CommonAtlas.spriteatlas";
        public const string VehiclesAtlas = "HUD_GP_Images_Atlas.spriteatlas";

        public const string SmallPopup = "DefaultBlockSmallPopupPrefab";
        public const string InterludePopup = "InterludePopupPrefab";
        public const string InfractionPopup = "InfractionPopupPrefab";

        // The login FSM's events and its CPF variable (host/SessionFsms.cs).
        public const string StudentCpfEvent = "StudentCPF";
        public const string StudentCipEvent = "StudentCIP";
        public const string CpfVariable = "gCPF";

        // The product FSM's event of the menus' cancel and back buttons: the main menu (the login screen from the
        // configuration menu) again.
        public const string BackToMenuEvent = "BackToMenu";

        // The product FSM's events of the login menu's configuration and update buttons.
        public const string ConfigurationMenuEvent = "ConfigurationMenu";
        public const string UpdateEvent = "Update";

        // The event system, the popups and the menu screens; after SessionPopups and Hud.
        public static void Define()
        {
            foreach (var guiManager in new[] { "ObrirexCarGUIManager", "TMGUIManager" })
            {
                Resources.Load<GameObject>(guiManager).AddComponent<EventSystem>().gameObject.AddComponent<BabelInputModule>();
            }

            var popup = Resources.Load<GameObject>(SessionPopups.DefaultPopup).GetComponent<SimplePopup>();
            Labels(popup);

            var small = TellaDorHost.Prefab<COM_Popup>(SmallPopup).GetComponent<COM_Popup>();
            Labels(small);
            small.separator = Hud.Panel(small.gameObject, "Separator");
            small.acceptButton = DialogButton(small.gameObject, "AcceptButton");
            UnityHost.AddResource(SmallPopup, small.gameObject);

            var interlude = TellaDorHost.Prefab<COM_InterludePopup>(InterludePopup).GetComponent<COM_InterludePopup>();
            interlude.messageLabel = Hud.Ui<Text>(interlude.gameObject, "Message");
            UnityHost.AddResource(InterludePopup, interlude.gameObject);

            var infraction = TellaDorHost.Prefab<InfractionPopup>(InfractionPopup).GetComponent<InfractionPopup>();
            Labels(infraction);
            infraction.InfractionCategoryIcon = Hud.Ui<Image>(infraction.gameObject, "CategoryIcon");
            infraction.InfractionCategoryColor = Color.red;
            infraction.PraxisCategoryColor = Color.yellow;
            UnityHost.AddResource(InfractionPopup, infraction.gameObject);

            Hud.AddScreen(CpfLoginScreen, CpfLogin());
            Hud.AddScreen(CipLoginScreen, CipLogin());
            UnityHost.AddResource(CpfDigitPrefab, CpfDigit());
            Hud.AddScreen(ConfigurationScreen, Configuration());
            Hud.AddScreen(MainMenuScreen, MainMenu());
            UnityHost.AddResource(ConfigurationButtonPrefab, Hud.SelectionButton<HWID_ConfigurationParameterHSelectionButton>(ConfigurationButtonPrefab));

            var atlas = new UnityEngine.U2D.SpriteAtlas();
            atlas.Add(System.Array.ConvertAll((BUTTON_POSITION_SPRITE[])System.Enum.GetValues(typeof(BUTTON_POSITION_SPRITE)), p => Sprite(p.ToString())));
            UnityHost.AddResource(CommonAtlas, atlas);

            // The vehicles' images that the free practice's description shows (their icons in ExerciseParameters): blank.
            var vehicles = new UnityEngine.U2D.SpriteAtlas();
            vehicles.Add(new[] { Sprite("GP_RigidTruck"), Sprite("GP_RampTruck") });
            UnityHost.AddResource(VehiclesAtlas, vehicles);
        }

        // The LoginScreen state of the product's FSM: the student's CPF screen.
        internal static FsmStateAction[] LoginScreen()
        {
            var screenData = new CPFScreenData(StudentCpfEvent, CpfVariable) { IsStudent = true };
            var action = (HutongGames.PlayMaker.Actions.CallMethod)Hud.ChangeScreen(CpfLoginScreen);
            action.parameters = new[] { new FsmVar { stringValue = CpfLoginScreen }, new FsmVar { objectReference = screenData } };
            return new FsmStateAction[] { action };
        }

        // The CPF screen: its title, the grid where the digits go and the help shown at the last digit.
        private static GameObject CpfLogin()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + CpfLoginScreen);
            screen.AddComponent<RectTransform>();
            var digits = Hud.Panel(screen, "CPFDigits").AddComponent<HDES_CPFDigits>();
            digits.formTitle = Hud.Ui<Text>(digits.gameObject, "Title");
            digits.grid = Hud.Ui<VerticalLayoutGroup>(digits.gameObject, "Grid");
            digits.infoHelpGroup = Hud.Ui<CanvasGroup>(digits.gameObject, "InfoHelp").gameObject;
            digits.CPFConfirmReadEventName = StudentCpfEvent;
            Hud.Panel(screen, "Version").AddComponent<HSimBundleVersionLabel>().Label = Hud.Ui<Text>(screen, "VersionText");
            var menu = Hud.Panel(screen, "LoginMenu").AddComponent<HDES_LoginMenu>();
            menu.configurationButton = FsmEventButton(menu.gameObject, "Configuration", ConfigurationMenuEvent);
            menu.updateButton = FsmEventButton(menu.gameObject, "Update", UpdateEvent);
            return screen;
        }

        // A digit of the CPF screen: its button, its number and the arrows shown while selected.
        private static GameObject CpfDigit()
        {
            var digit = Hud.Panel(null, CpfDigitPrefab);
            var button = Hud.Panel(digit, "Button");
            button.AddComponent<Button>();
            var widget = button.AddComponent<HUD_E_CPFDigit>();
            widget.numberLabel = Hud.Ui<Text>(button, "Number");
            widget.arrowGroup = Hud.Panel(button, "Arrows");
            return digit;
        }

        // The CIP screen: the code's field, the accept button, the user's text, the wrong format's notice and the help.
        private static GameObject CipLogin()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + CipLoginScreen);
            screen.AddComponent<RectTransform>();
            var cip = Hud.Panel(screen, "CIPLogin").AddComponent<HDES_CIPLogin>();
            cip.CIPInputField = Hud.Ui<InputField>(cip.gameObject, "CIP");
            cip.AcceptButton = Hud.Ui<Button>(cip.gameObject, "Accept");
            cip.UserText = Hud.Ui<Text>(cip.gameObject, "User");
            cip.IncorrectCIPFormat = Hud.Ui<Text>(cip.gameObject, "IncorrectFormat");
            cip.InfoHelpGroup = Hud.Panel(cip.gameObject, "InfoHelp");
            cip.FsmAcceptEvent = StudentCipEvent;
            return screen;
        }

        // The main menu: its three buttons, the free practice's selected first.
        private static GameObject MainMenu()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + MainMenuScreen);
            screen.AddComponent<RectTransform>();
            var menu = Hud.Panel(screen, "MainMenu").AddComponent<HDES_MainMenu>();
            menu.FreePracticeSelectable = FsmEventButton(menu.gameObject, "FreePractice", HudFreePractice.FreePracticeScreen);
            menu.TeachingPlanSelectable = FsmEventButton(menu.gameObject, "TeachingPlan", HudTeachingPlan.TeachingPlanScreen);
            menu.DisconnectSelectable = FsmEventButton(menu.gameObject, "Disconnect", "LOGOUT");
            HUDNavigation.LinkVertically(new[] { menu.FreePracticeSelectable, menu.TeachingPlanSelectable, menu.DisconnectSelectable });
            screen.GetComponent<HScreen>().firstSelectableObject = menu.FreePracticeSelectable.gameObject;
            return screen;
        }

        // A button of a menu that sends its event to the product's FSM.
        internal static Button FsmEventButton(GameObject parent, string name, string fsmEvent)
        {
            var button = Hud.Ui<Button>(parent, name);
            var action = button.gameObject.AddComponent<HFsmEventButton>();
            action.ButtonTitle = Hud.Ui<Text>(button.gameObject, "Title");
            action.fsmEventName = fsmEvent;
            return button;
        }

        // The editor scene's locutions panel: its panel, the rows' container, the locutions dialog and the row prefab.
        internal static void AddEditorPanels()
        {
            // The runtime dialog that the panels inject, with its popups and buttons (the configuration menu's own).
            UnityHost.AddResource("TMRuntimeDialog", TrainingManagerEditor.RuntimeDialog(null).gameObject);
            var locutions = new GameObject("LocutionsPanel");
            var controller = locutions.AddComponent<LocutionsController>();
            TellaDorHost.SetSerializedField(controller, "panel", SceneChild(locutions, "Panel"));
            controller.LocutionsContainer = SceneChild(locutions, "Locutions").transform;
            controller.LocutionsDialogInstance = SceneChild(locutions, "LocutionsDialog");
            controller.LocutionsDialogInstance.SetActive(false);
            var row = Hud.Panel(null, "LocutionRow");
            Hud.Ui<TMPro.TextMeshProUGUI>(row, "Alias");
            Hud.Ui<TMPro.TextMeshProUGUI>(row, "Text");
            Hud.Ui<Button>(row, "Delete");
            controller.LocutionPrefab = row;
        }

        private static GameObject SceneChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // The configuration menu: the parameters' grid, its accept and cancel buttons.
        private static GameObject Configuration()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + ConfigurationScreen);
            screen.AddComponent<RectTransform>();
            var configuration = Hud.Panel(screen, "ConfigurationMenu").AddComponent<HDES_Configuration>();
            configuration.GridGameObject = Hud.Ui<VerticalLayoutGroup>(configuration.gameObject, "Grid");
            configuration.AcceptButton = FsmEventButton(configuration.gameObject, "Accept", BackToMenuEvent);
            configuration.CancelButton = FsmEventButton(configuration.gameObject, "Cancel", BackToMenuEvent);
            return screen;
        }

        internal static Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        private static void Labels(SimplePopup popup)
        {
            popup.titleLabel = Hud.Ui<Text>(popup.gameObject, "Title");
            popup.messageLabel = Hud.Ui<Text>(popup.gameObject, "Message");
        }

        private static GameObject DialogButton(GameObject parent, string name)
        {
            var button = Hud.Panel(parent, name);
            button.AddComponent<HDialogButton>();
            return button;
        }
    }
}
