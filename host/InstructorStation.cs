// What the project's assets hold for the instructor post (PI, a product whose root contains "PI" and whose
// Configuration_NetMode is CLIENT, such as STPI): the Resources that its configuration names by default or by its
// product file (its screens, the HUD's positions on them, its camera settings), and, in ProductFsms, its product FSM
// and its simulation scene's FSM. The PI follows a simulator over the network: it joins it as a UNet client, and its
// simulation scene takes the exercise from it (NetExerciseConfigurationPlugin) and initializes the scene services of
// ServicesInitializationList.NetworkSceneInitializationOrder.
// The session list (trigger "SimulatorSessions", what the PI's product FSM shows in Sessions): HDES_SimulatorSessions
// (HCOM_SimulatorSessions), the grid where a button is made of each simulator that the discovery hears (the HUD element
// of a SimulatorNetSession that DefaultParameters.xml names: a HButtonSimulatorSessionAction, whose click sets the
// simulator's address and sends SelectSimulator to the product's FSM).
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Host
{
    public static class InstructorStation
    {
        // ProductModelFromFile's screens and HUD positions of a PI that names none.
        public const string ScreensConfiguration = "PIScreenConfiguration";
        public const string HudPositions = "FourScreenHudPIConfiguration";

        // The PI product's Product_Camera_Settings.
        public const string CameraSettings = "PICameraSettings";

        public const string SessionsScreen = "SimulatorSessions";
        public const string SessionButtonPrefab = "HUD_SimulatorSessionButton";

        // The PI's Resources: two screens, the instructor's (PI camera, the main HUD) and the observation one (PO
        // camera, the second HUD monitor, where the minimap panel is).
        public static void Define()
        {
            var screens = ScriptableObject.CreateInstance<ScreensConfiguration>();
            screens.name = ScreensConfiguration;
            screens.screens.Add(new ScreenConfiguration { displayIndex = 0, name = "Instructor", screenPosition = ScreenConfiguration.ScreenPosition.Main });
            screens.screens.Add(new ScreenConfiguration { displayIndex = 1, name = "Observation", screenPosition = ScreenConfiguration.ScreenPosition.Right });
            UnityHost.AddResource(ScreensConfiguration, screens);

            var hud = ScriptableObject.CreateInstance<HudScreenConfiguration>();
            hud.name = HudPositions;
            hud.hudPositions.Add(ScreenConfiguration.ScreenPosition.Main);
            hud.hudPositions.Add(ScreenConfiguration.ScreenPosition.Right);
            UnityHost.AddResource(HudPositions, hud);

            var cameras = ScriptableObject.CreateInstance<VehicleCameraSettings>();
            cameras.name = CameraSettings;
            cameras.CameraSettings.Add(Camera(LOGIC_CAMERAS.PI, ScreenConfiguration.ScreenPosition.Main));
            cameras.CameraSettings.Add(Camera(LOGIC_CAMERAS.PO, ScreenConfiguration.ScreenPosition.Right));
            UnityHost.AddResource(CameraSettings, cameras);

            var sessions = TellaDorHost.Prefab<HScreen>("HUD_" + SessionsScreen);
            sessions.AddComponent<RectTransform>();
            var list = Hud.Panel(sessions, "SimulatorSessions").AddComponent<HDES_SimulatorSessions>();
            list.Grid = Hud.Ui<VerticalLayoutGroup>(list.gameObject, "Grid");
            Hud.AddScreen(SessionsScreen, sessions);
            var button = Hud.Panel(null, SessionButtonPrefab);
            button.AddComponent<Button>().image = Hud.Ui<Image>(button, "Background");
            var action = button.AddComponent<HButtonSimulatorSessionAction>();
            action.ButtonTitle = Hud.Ui<Text>(button, "Title");
            action.fsmEventName = "SelectSimulator";
            UnityHost.AddResource(SessionButtonPrefab, button);
        }

        // The minimap service's prefab: the minimap's logic side with its camera (looking down on the scenery), and the
        // relocation of the user vehicle from it.
        public static GameObject MiniMapServicePrefab()
        {
            var prefab = TellaDorHost.Prefab<MiniMapService>("MiniMapService");
            var camera = UnityHost.CreatePrefab("MinimapCamera");
            camera.transform.SetParent(prefab.transform, false);
            camera.transform.SetPositionAndRotation(new Vector3(0f, 500f, 0f), Quaternion.Euler(90f, 0f, 0f));
            var logic = prefab.AddComponent<minimap.LogicMinimap>();
            TellaDorHost.SetSerializedField(logic, "minimapCamera", camera.AddComponent<Camera>());
            var service = prefab.GetComponent<MiniMapService>();
            TellaDorHost.SetSerializedField(service, "miniMap", logic);
            TellaDorHost.SetSerializedField(service, "minimapUserVehicleRelocation", prefab.AddComponent<MinimapUserVehicleRelocation>());
            return prefab;
        }

        // A logic camera with one environment layer on the screen at that position.
        private static LogicCameraSetting Camera(LOGIC_CAMERAS type, ScreenConfiguration.ScreenPosition position)
        {
            var setting = ScriptableObject.CreateInstance<LogicCameraSetting>();
            setting.CameraType = type;
            setting.Layers = new[] { new LogicCameraLayer { LayerType = LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT, ScreenPosition = position } };
            return setting;
        }
    }
}
