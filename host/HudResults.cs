// The results panel (a Unity prefab, not in the sources), built in code as host/HudTeachingPlan.cs builds the teaching
// plan: the screen (trigger "Results", what the product FSM's Results state shows after an ended exercise with the
// HUDInfoScreenData of ContextScreenInformation) holds HDES_Results, which DescriptorsToHandler.xml pairs with
// HCOM_Results (the Common section, data/configuration/hud): the title, the first level's menu with the grid where a
// button is made of each results parameter (the HUD element of a ResultsParam that DefaultParameters.xml names: a
// HWID_ResultsParameterHSelectionButton) and the accept button (its click sends BackToMenu to the product's FSM), the
// second level's menu with the grid of a parameter's values (the same button, for a ResultsParamValue) and the back
// button, the time bar and the time's digits (images whose sprites, "0" to "9", the common atlas holds).
using System.Linq;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudResults
    {
        public const string ResultsScreen = "Results";
        public const string ParameterButtonPrefab = "HUD_ResultsParameterButton";

        // The product FSM's event of the accept button: back to the menu.
        public const string AcceptEvent = "BackToMenu";

        // The results screen, its parameter button and the time's digits; after HudMenus and HudTeachingPlan.
        public static void Define()
        {
            Hud.AddScreen(ResultsScreen, Results());
            UnityHost.AddResource(ParameterButtonPrefab, Hud.SelectionButton<HWID_ResultsParameterHSelectionButton>(ParameterButtonPrefab));
            Resources.Load<UnityEngine.U2D.SpriteAtlas>(HudMenus.CommonAtlas).Add(Enumerable.Range(0, 10).Select(digit => HudMenus.Sprite(digit.ToString())).ToArray());
        }

        private static GameObject Results()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + ResultsScreen);
            screen.AddComponent<RectTransform>();
            var results = Hud.Panel(screen, "Results").AddComponent<HDES_Results>();
            results.TittleText = Hud.Ui<Text>(results.gameObject, "Title");
            results.SubtittleText = Hud.Ui<Text>(results.gameObject, "Subtitle");
            results.MenuLevel1 = Hud.Panel(results.gameObject, "MenuLevel1");
            results.GridLevel1 = Hud.Ui<VerticalLayoutGroup>(results.MenuLevel1, "Grid");
            results.AcceptButton = HudMenus.FsmEventButton(results.MenuLevel1, "Accept", AcceptEvent);
            results.MenuLevel2 = Hud.Panel(results.gameObject, "MenuLevel2");
            results.GridLevel2 = Hud.Ui<VerticalLayoutGroup>(results.MenuLevel2, "Grid");
            results.BackButton = Hud.Ui<Button>(results.MenuLevel2, "Back");
            results.TimeBar = Hud.Ui<Image>(results.gameObject, "TimeBar");
            results.TenMinute = Hud.Ui<Image>(results.gameObject, "TenMinute");
            results.UnitMinute = Hud.Ui<Image>(results.gameObject, "UnitMinute");
            results.TenSecond = Hud.Ui<Image>(results.gameObject, "TenSecond");
            results.UnitSecond = Hud.Ui<Image>(results.gameObject, "UnitSecond");
            return screen;
        }
    }
}
