// The menu pages of the exercise's choice (Unity prefabs, not in the sources), built in code as host/HudMenus.cs builds
// the login and configuration screens: each given by its screen the component that DescriptorsToHandler.xml pairs with
// its descriptor (the Common section, data/configuration/hud).
// The exercise's confirmation (trigger "ExerciseConfirm", what the product FSM's Confirmation state shows with the
// confirmation's screen data gConfirmData: PlayMaker's Call Method ChangeScreen with the FSM's variable):
// HDES_ExerciseConfirm, the grids where HCOM_ExerciseConfirm puts a row of each parameter ("XMLParamsInfoButton",
// HDES_InfoParam: its title and value) and its accept button (HButtonAcceptExerciseAction: its click sends
// AcceptExercise to the product's FSM).
// The instructor's control panel (trigger "InstructorPanel", what the PI's simulation scene FSM shows while it follows
// the exercise): the obstacles' distance (HDES_PI_DistanceObstacles, paired with HCOM_PI_DistanceObstacles in the Pi
// section): its three toggles, the pressed sprite marking the distance that the simulator last broadcast; the
// environment (HDES_PI_Environment, HCOM_PI_Environment): a category whose button opens its options, the daytime's and
// the product's weathers' toggles, on for the scene's environment, and the weather intensity's category.
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class HudMenuPages
    {
        public const string ExerciseConfirmScreen = "ExerciseConfirm";
        public const string InfoParamPrefab = "XMLParamsInfoButton";
        public const string InstructorPanelScreen = "InstructorPanel";

        // The product FSM's event that starts the exercise.
        public const string AcceptExerciseEvent = "AcceptExercise";

        // The menu pages; after HudMenus.
        public static void Define()
        {
            Hud.AddScreen(ExerciseConfirmScreen, ExerciseConfirm());
            UnityHost.AddResource(InfoParamPrefab, InfoParam());
            Hud.AddScreen(InstructorPanelScreen, InstructorPanel());
        }

        // The Confirmation state's screen: the exercise's confirmation with the screen data that the state made.
        internal static FsmStateAction ShowConfirmation(FsmObject confirmData)
        {
            return Hud.ChangeScreen(ExerciseConfirmScreen, confirmData);
        }

        // The confirmation screen: the scenery's and the vehicle's parameters and the accept button.
        private static GameObject ExerciseConfirm()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + ExerciseConfirmScreen);
            screen.AddComponent<RectTransform>();
            var confirm = Hud.Panel(screen, "ExerciseConfirm").AddComponent<HDES_ExerciseConfirm>();
            confirm.gridScenaryParameters = Hud.Ui<VerticalLayoutGroup>(confirm.gameObject, "ScenaryParameters");
            confirm.gridVehicleParameters = Hud.Ui<VerticalLayoutGroup>(confirm.gameObject, "VehicleParameters");
            var accept = Hud.Panel(confirm.gameObject, "Accept");
            accept.AddComponent<Button>();
            var action = accept.AddComponent<HButtonAcceptExerciseAction>();
            action.ButtonTitle = Hud.Ui<Text>(accept, "Title");
            action.fsmEventName = AcceptExerciseEvent;
            TellaDorHost.SetSerializedField(action, "buttonDescriptionData", new ButtonDescriptionInfo { Title = "menu_accept" });
            confirm.acceptButton = accept;
            return screen;
        }

        // The instructor's control panel: the obstacles' distance toggles.
        private static GameObject InstructorPanel()
        {
            var screen = TellaDorHost.Prefab<HScreen>("HUD_" + InstructorPanelScreen);
            screen.AddComponent<RectTransform>();
            var distance = Hud.Panel(screen, "DistanceObstacles").AddComponent<HDES_PI_DistanceObstacles>();
            distance.immediateDistanceButton = PanelToggle(distance.gameObject, "Immediate");
            distance.difficultDistanceButton = PanelToggle(distance.gameObject, "Difficult");
            distance.easyDistanceButton = PanelToggle(distance.gameObject, "Easy");
            var environment = Hud.Panel(screen, "Environment").AddComponent<HDES_PI_Environment>();
            var options = Hud.Panel(environment.gameObject, "Options");
            environment.categoryComponent = new AbstractHComponentDescriptor.InstructorCategoryComponent
            {
                CategoryButton = Hud.Ui<Button>(environment.gameObject, "Category"),
                OpeningSprite = Hud.Ui<Image>(environment.gameObject, "Opening"),
                CategoryOptions = new[] { options }
            };
            environment.DawnButton = PanelToggle(options, "Dawn");
            environment.DayButton = PanelToggle(options, "Day");
            environment.SunsetButton = PanelToggle(options, "Sunset");
            environment.NightButton = PanelToggle(options, "Night");
            environment.SunnyButton = WeatherToggle(options, EnvironmentParams.TWeather.SUNNY);
            environment.CloudyButton = WeatherToggle(options, EnvironmentParams.TWeather.CLOUDY);
            environment.RainyButton = WeatherToggle(options, EnvironmentParams.TWeather.RAINY);
            environment.FrozenButton = WeatherToggle(options, EnvironmentParams.TWeather.ICY);
            environment.HailButton = WeatherToggle(options, EnvironmentParams.TWeather.HAIL);
            environment.SnowButton = WeatherToggle(options, EnvironmentParams.TWeather.SNOW);
            var intensity = Hud.Panel(Hud.Panel(Hud.Panel(options, "Intensity"), "Levels"), "Level");
            environment.LowIntensityButton = PanelToggle(intensity, "Low");
            environment.ModerateIntensityButton = PanelToggle(intensity, "Moderate");
            environment.HighIntensityButton = PanelToggle(intensity, "High");
            return screen;
        }

        // A weather's toggle of the environment panel, in its item.
        private static EnvironmentSelectable WeatherToggle(GameObject parent, EnvironmentParams.TWeather weather)
        {
            return new EnvironmentSelectable { component = PanelToggle(Hud.Panel(parent, weather + "Item"), weather.ToString()), weather = weather };
        }

        // A toggle of an instructor's panel: its image, its pressed and its released sprites.
        private static Toggle PanelToggle(GameObject parent, string name)
        {
            var toggle = Hud.Ui<Toggle>(parent, name);
            toggle.targetGraphic = Hud.Ui<Image>(toggle.gameObject, "Background");
            toggle.spriteState = new SpriteState { pressedSprite = HudMenus.Sprite(name + "Pressed"), disabledSprite = HudMenus.Sprite(name) };
            return toggle;
        }

        // A row of the confirmation: the parameter's title and value.
        private static GameObject InfoParam()
        {
            var row = Hud.Panel(null, InfoParamPrefab);
            var info = row.AddComponent<HDES_InfoParam>();
            info.m_Title = Hud.Ui<Text>(row, "Title");
            TellaDorHost.SetSerializedField(info, "m_value", Hud.Ui<Text>(row, "Value"));
            info.m_Icon = Hud.Ui<Image>(row, "Icon");
            return row;
        }
    }
}
