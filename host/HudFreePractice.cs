// The free practice menu (a Unity prefab, not in the sources), built in code as host/HudMenus.cs builds the
// configuration menu: the screen (trigger "FreePractice", what the main menu's free practice button shows with the
// free practice's screen data, the product FSM's gLoginResponse) holds two descriptors that DescriptorsToHandler.xml
// pairs with their components (the Common section, data/configuration/hud):
// HDES_FreePracticeMenu (HCOM_FreePracticeMenu): the grid where a button is made of each parameter of the exercise (the
// HUD element of an ExerciseParam that DefaultParameters.xml names: a HWID_ExerciseParameterHSelectionButton with its
// title and value), its cancel button (BackToMenu to the product's FSM) and accept button (HButtonAcceptExerciseAction: its click saves the parameters in the
// context and sends AcceptExercise to the product's FSM);
// HDES_ExerciseParameters (HCOM_ExerciseParameters): the chosen value's title, description and icons, the rows of the
// scenery's or vehicle's information and the category images of each parameter (an image with its layout element).
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudFreePractice
    {
        public const string FreePracticeScreen = "FreePractice";
        public const string ParameterButtonPrefab = "HUD_ExerciseParameterButton";

        // The free practice screen and its parameter button; after HudMenuPages.
        public static void Define()
        {
            Hud.AddScreen(FreePracticeScreen, FreePractice());
            UnityHost.AddResource(ParameterButtonPrefab, Hud.SelectionButton<HWID_ExerciseParameterHSelectionButton>(ParameterButtonPrefab));
        }

        // The free practice screen: the parameters' menu and their description.
        private static GameObject FreePractice()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + FreePracticeScreen);
            screen.AddComponent<RectTransform>();
            var menu = Hud.Panel(screen, "FreePracticeMenu").AddComponent<HDES_FreePracticeMenu>();
            menu.GridGameObject = Hud.Ui<VerticalLayoutGroup>(menu.gameObject, "Grid");
            menu.CancelButton = HudMenus.FsmEventButton(menu.gameObject, "Cancel", HudMenus.BackToMenuEvent);
            var accept = Hud.Panel(menu.gameObject, "Accept");
            menu.AcceptButton = accept.AddComponent<Button>();
            var action = accept.AddComponent<HButtonAcceptExerciseAction>();
            action.ButtonTitle = Hud.Ui<Text>(accept, "Title");
            action.fsmEventName = HudMenuPages.AcceptExerciseEvent;
            TellaDorHost.SetSerializedField(action, "buttonDescriptionData", new ButtonDescriptionInfo { Title = "menu_accept" });

            var parameters = Hud.Panel(screen, "ExerciseParameters").AddComponent<HDES_ExerciseParameters>();
            var description = parameters.gameObject;
            parameters.DescriptionRowHeaderLabel = Hud.Ui<Text>(description, "RowHeader");
            parameters.DescriptionsRowLabel = new[] { Hud.Ui<Text>(description, "RowLabel1"), Hud.Ui<Text>(description, "RowLabel2") };
            parameters.DescriptionsRowText = new[] { Hud.Ui<Text>(description, "RowText1"), Hud.Ui<Text>(description, "RowText2") };
            parameters.ParamTitle = Hud.Ui<Text>(description, "Title");
            parameters.ParamDescription = Hud.Ui<Text>(description, "Description");
            parameters.ParamSprite = Hud.Ui<Image>(description, "Icon");
            parameters.ParamMiniSprite = Hud.Ui<Image>(description, "MiniIcon");
            parameters.HeadBackground = Hud.Ui<Image>(description, "Head");
            parameters.TitleSeparator = Hud.Ui<Image>(description, "Separator");
            parameters.FootBackground = Hud.Ui<Image>(description, "Foot");
            parameters.CategoryImage = Hud.Ui<Image>(description, "Category");
            parameters.ParamDataButton = Hud.Ui<Text>(description, "DataButton").gameObject;
            var categories = Hud.Panel(description, "Categories");
            foreach (var field in typeof(HDES_ExerciseParameters).GetFields())
            {
                if (field.FieldType == typeof(HudExerciseParameter))
                {
                    var image = Hud.Ui<Image>(categories, field.Name);
                    image.gameObject.AddComponent<LayoutElement>();
                    field.SetValue(parameters, new HudExerciseParameter { parameterImage = image });
                }
            }
            return screen;
        }
    }
}
