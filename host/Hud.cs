// What the project's HUD assets hold (the screens, prefabs, sprites and descriptors are Unity assets, not in the
// sources), built in code as the host builds the scenes: the GUI service's screens (its screen references), the HUD
// positions of the simulator, the vehicle dashboard's screen (HSCR_VehicleDashboard, which spawns the dashboard of the
// user vehicle), the dashboard sprite atlas, and the user vehicles' HUD data: the dashboard prefab and the dials'
// settings of each vehicle. Each dashboard is a prefab of descriptors (HDES_*), wired as the assets wire them; the
// screen gives each descriptor the component that DescriptorsToHandler.xml pairs with it (data/configuration/hud).
//
// The truck's dashboard: speedometer and tachometer (needles, the driver's target, the rpm ranges), fuel and engine
// temperature needles, lights and turn signals, gear, the vehicle's image, the exercise's clock, its infraction
// counters, weather and daytime icons, and the pedal indication panel; the ramp truck has it too. The forklift's panel:
// its light indicators (seat belt, turtle, low gas and rotary switches), the fork's height, load and loads moved, and
// its wheel mode. The other machines (the snowplow, the work machines) have a machinery panel: the light indicators,
// fuel and water temperature bars, driving time and km/h. The instructor's telemetry panels of the vehicles (HUDVehicleData.telemetryPanel): the
// truck's pedals, consumption and emissions graphs, the snowplow's snow volume graph.
// In the simulation scene's FSM the dashboard screen shows when the exercise starts (StartClock) and the screens hide
// at its end (Finalize): PlayMaker's Call Method on the GUI service (the project context's).
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using Zenject;
using TDaytime = TellaDor.Services.EnvironmentService.EnvironmentParams.TDaytime;
using TWeather = TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather;

namespace TellaDor.Host
{
    public static class Hud
    {
        // The GUI service's trigger of the vehicle dashboard's screen, and the screen's prefab.
        public const string DashboardScreen = "VehicleDashboard";
        public const string DashboardScreenPrefab = "HUD_VehicleDashboard";

        // The simulator's HUD positions (ProductModelFromFile's default for a simulator): one, on the main screen.
        public const string HudPositions = "FourScreenHudSimulatorConfiguration";

        public const string DashboardAtlas = "HUD_VehicleDashboardAtlas.spriteatlas";

        // The GUI service's screens, the HUD positions, the dashboard screen and the atlas.
        public static void Define()
        {
            var service = Resources.Load<GameObject>("ObrirexCarGUIManager").GetComponent<PseudoSimescarGUIService>();
            TellaDorHost.SetSerializedField(service, "screenReferences", new System.Collections.Generic.List<ScreenReference>
            {
                new ScreenReference { id = DashboardScreen, prefabPath = new[] { DashboardScreenPrefab } }
            });

            var hud = ScriptableObject.CreateInstance<HudScreenConfiguration>();
            hud.name = HudPositions;
            hud.hudPositions.Add(ScreenConfiguration.ScreenPosition.Main);
            UnityHost.AddResource(HudPositions, hud);

            TellaDorHost.AddPrefabResource<HSCR_VehicleDashboard>(DashboardScreenPrefab);

            var atlas = new SpriteAtlas();
            atlas.Add(new[] { Sprite("TP_RigidTruck_icon"), Sprite("TP_RampTruck_icon") });
            UnityHost.AddResource(DashboardAtlas, atlas);
        }

        // A menu screen of the GUI service: its reference (its id, its prefab "HUD_<id>") and its prefab.
        internal static void AddScreen(string id, GameObject prefab)
        {
            var service = Resources.Load<GameObject>("ObrirexCarGUIManager").GetComponent<PseudoSimescarGUIService>();
            var screens = (System.Collections.Generic.List<ScreenReference>)typeof(AbstractStateMachineGUIService)
                .GetField("screenReferences", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(service);
            screens.Add(new ScreenReference { id = id, prefabPath = new[] { "HUD_" + id } });
            UnityHost.AddResource("HUD_" + id, prefab);
        }

        // A parameter's selection button of a menu: its title and its value between arrows.
        internal static GameObject SelectionButton<T>(string prefab) where T : HSelectionButton
        {
            var button = Panel(null, prefab);
            button.AddComponent<Button>().image = Ui<Image>(button, "Background");
            var widget = button.AddComponent<T>();
            widget.ButtonTitle = Ui<Text>(button, "Title");
            widget.SelectionValueLabel = Ui<Text>(button, "Value");
            return button;
        }

        // The HUD data of each vehicle of the database and the dials' settings of its motor vehicle: the trucks' dashboard
        // and telemetry panel, the forklift's panel, the machinery panel of the others (the snowplow's with its telemetry
        // panel).
        public static void AddDashboards(GameObject databasePrefab)
        {
            var database = databasePrefab.GetComponent<DataModelManager>().userData;
            foreach (var user in database.userVehicles)
            {
                var isTruck = user.key == UserVehicles.RigidTruck || user.key == Machinery.RampTruck;
                var hudData = ScriptableObject.CreateInstance<HUDVehicleData>();
                TellaDorHost.SetSerializedField(hudData, "_multiplier", 1);
                TellaDorHost.SetSerializedField(hudData, "_keepGasolineAngleInBounds", true);
                TellaDorHost.SetSerializedField(hudData, "_vehicleDashboard", isTruck ? TruckDashboard() : user.key == LogSim.Forklift ? ForkliftDashboard() : user.key == Vehicles.Pickup ? Vehicles.PickupDashboard() : MachineryDashboard());
                TellaDorHost.SetSerializedField(hudData, "_telemetryPanel", isTruck ? TruckTelemetryPanel() : user.key == SceneEnvironment.SnowPlow ? SnowPlowTelemetryPanel() : null);
                UserVehicles.ObjectVariable(database, user, "HudData", hudData);
                UserVehicles.ObjectVariable(database, database.motorVehicles.GetById(user.motorVehicleId), "SerializedSettings", DialSettings());
            }
        }

        // Call Method on the GUI service: shows the screen of the trigger.
        internal static FsmStateAction ChangeScreen(string trigger)
        {
            var action = GuiServiceMethod("ChangeScreen");
            action.parameters = new[] { new FsmVar { stringValue = trigger } };
            return action;
        }

        // Call Method on the GUI service: shows the screen of the trigger with the FSM object variable as its data.
        internal static FsmStateAction ChangeScreen(string trigger, FsmObject screenData)
        {
            var action = GuiServiceMethod("ChangeScreen");
            action.parameters = new[] { new FsmVar { stringValue = trigger }, new FsmVar { useVariable = true, NamedVar = screenData } };
            return action;
        }

        // Call Method on the GUI service: hides its screens.
        internal static FsmStateAction HideAllScreens()
        {
            return GuiServiceMethod("HideAllScreens");
        }

        private static CallMethod GuiServiceMethod(string method)
        {
            var guiService = (Object)ProjectContext.Instance.Container.Resolve<IGUIService>();
            return new CallMethod { behaviour = new FsmObject { Value = guiService }, methodName = new FsmString { Value = method } };
        }

        // Speed to 120 km/h, and 3000 rpm shown in thousands with their green, orange and red ranges.
        private static SerializedSettings DialSettings()
        {
            var settings = ScriptableObject.CreateInstance<SerializedSettings>();
            settings.speedSettings = new SpeedSerializedSettings.Settings { ValueMax = 120, ValueRange = 20, SeparatorsRange = 10, ZeroValueAngle = 210f, MaxValueAngle = -30f };
            settings.rpmSettings = new RPMSerializedSettings.Settings
            {
                ValueMax = 3000, ValueRange = 500, SeparatorsRange = 100, TextPercentage = 1000f, ZeroValueAngle = 210f, MaxValueAngle = -30f,
                OriginGreenRange = 1000, OriginOrangeRange = 1800, OriginRedRange = 2300
            };
            settings.dashboardSettings = new DashboardSettings.Settings();
            return settings;
        }

        private static GameObject TruckDashboard()
        {
            var dashboard = Panel(null, "TruckDashboard");

            var speedometer = Panel(dashboard, "Speedometer").AddComponent<HDES_Speedometer>();
            Dial(speedometer);
            speedometer._hasTarget = true;
            speedometer._targetTransform = Ui<Image>(speedometer.gameObject, "Target").transform;

            var tachometer = Panel(dashboard, "Tachometer").AddComponent<HDES_Tachometer>();
            Dial(tachometer);
            tachometer._unitsText = Ui<Text>(tachometer.gameObject, "Units");
            tachometer._hasCircles = true;
            tachometer._circleGTransform = Ui<Image>(tachometer.gameObject, "Green").transform;
            tachometer._circleOTransform = Ui<Image>(tachometer.gameObject, "Orange").transform;
            tachometer._circleRTransform = Ui<Image>(tachometer.gameObject, "Red").transform;

            var gasoline = Panel(dashboard, "Gasoline").AddComponent<HDES_TP_Gasoline>();
            gasoline.FuelNeedle = Needle(gasoline.gameObject, "FuelNeedle", 0, 1, 135f, 45f);
            gasoline.EngineTemperatureNeedle = Needle(gasoline.gameObject, "TemperatureNeedle", 40, 130, 225f, 315f);

            var lights = Panel(dashboard, "Lights").AddComponent<HDES_TP_Lights>();
            lights.PositionLights = Ui<Image>(lights.gameObject, "PositionLights");
            lights.BeamLights = Ui<Image>(lights.gameObject, "BeamLights");
            lights.FullBeamLights = Ui<Image>(lights.gameObject, "FullBeamLights");
            lights.LeftBlinker = Ui<Image>(lights.gameObject, "LeftBlinker");
            lights.RightBlinker = Ui<Image>(lights.gameObject, "RightBlinker");
            lights.FrontFogLights = Ui<Image>(lights.gameObject, "FrontFogLights");
            lights.RearFogLights = Ui<Image>(lights.gameObject, "RearFogLights");
            lights.Warning = Ui<Image>(lights.gameObject, "Warning");

            var gear = Panel(dashboard, "Gear").AddComponent<HDES_TP_Gear>();
            gear.Mode = Ui<Text>(gear.gameObject, "Mode");
            gear.BigGears.Gear = Ui<Text>(gear.gameObject, "BigGear");
            gear.LittleGears.Gear = Ui<Text>(gear.gameObject, "LittleGear");

            var vehicleType = Panel(dashboard, "VehicleType").AddComponent<HDES_TP_VehicleType>();
            vehicleType.TruckSprite.vehicleImage = Ui<Image>(vehicleType.gameObject, "Truck");
            vehicleType.BusFrontDoor = Ui<Image>(vehicleType.gameObject, "BusFrontDoor");
            vehicleType.BusBackDoor = Ui<Image>(vehicleType.gameObject, "BusBackDoor");

            var time = Panel(dashboard, "ExerciseTime").AddComponent<HDES_LSP_ExerciseTime>();
            time.MinutesSlot = Texts(time.gameObject, "Minute", 2);
            time.SecondsSlot = Texts(time.gameObject, "Second", 2);
            time.TimeBar = Ui<Image>(time.gameObject, "TimeBar");

            var infractions = Panel(dashboard, "Infractions").AddComponent<HDES_LSP_Infractions>();
            infractions.InfractionsSlot = Texts(infractions.gameObject, "Infraction", 3);
            infractions.PraxisSlot = Texts(infractions.gameObject, "Praxis", 2);

            var weather = Panel(dashboard, "WeatherAndDayTime").AddComponent<HDES_LSP_WeatherAndDayTime>();
            weather.DayTimeImages = System.Array.ConvertAll((TDaytime[])System.Enum.GetValues(typeof(TDaytime)), d => Sprite(d.ToString()));
            weather.WeatherImages = System.Array.ConvertAll((TWeather[])System.Enum.GetValues(typeof(TWeather)), w => Sprite(w.ToString()));
            weather.CurrentDayTimeImage = Ui<Image>(weather.gameObject, "DayTime");
            weather.CurrentWeatherImage = Ui<Image>(weather.gameObject, "Weather");

            // The pedal indication panel: the panel and its three pedals' descriptors on one object, as the handlers find
            // each other there.
            var pedals = Panel(dashboard, "PedalIndication");
            pedals.AddComponent<HDES_PedalIndicationPanel>();
            Pedal(pedals.AddComponent<HDES_AcceleratorDescriptor>(), "Accelerator");
            Pedal(pedals.AddComponent<HDES_ClutchDescriptor>(), "Clutch");
            Pedal(pedals.AddComponent<HDES_BrakeDescriptor>(), "Brake");
            return dashboard;
        }

        // The forklift's panel: LOGSIM's light indicators, the fork's height, load and loads moved, and its wheel mode.
        private static GameObject ForkliftDashboard()
        {
            var dashboard = Panel(null, "ForkliftDashboard");
            ImagesPanel<HDES_LSP_LightIndicators>(dashboard, "LightIndicators");

            var fork = Panel(dashboard, "ForkInfo").AddComponent<HDES_LSP_ForkInfo>();
            fork.SuccessLoads = Ui<Text>(fork.gameObject, "SuccessLoads");
            fork.MassIcon = Ui<Image>(fork.gameObject, "MassIcon");
            fork.MassNumbers = Texts(fork.gameObject, "Mass", 4);
            fork.MassKgs = Ui<Text>(fork.gameObject, "MassKgs");
            fork.HeightIcon = Ui<Image>(fork.gameObject, "HeightIcon");
            fork.HeightNumbers = Texts(fork.gameObject, "Height", 4);
            fork.HeightCms = Ui<Text>(fork.gameObject, "HeightCms");

            var wheelMode = Panel(dashboard, "WheelModeInfo").AddComponent<HDES_FennorioLSP_WheelModeInfo>();
            wheelMode.Wheel180Forward = Ui<Image>(wheelMode.gameObject, "Wheel180Forward");
            wheelMode.Wheel180Reverse = Ui<Image>(wheelMode.gameObject, "Wheel180Reverse");
            wheelMode.Wheel360 = Ui<Image>(wheelMode.gameObject, "Wheel360");
            wheelMode.RotationDial = Ui<Image>(wheelMode.gameObject, "RotationDial");
            return dashboard;
        }

        private static GameObject MachineryDashboard()
        {
            var dashboard = Panel(null, "MachineryDashboard");
            LightIndicators(dashboard);

            var waterAndFuel = Panel(dashboard, "WaterHeatAndFuel").AddComponent<HDES_LSP_WaterHeatAndFuel>();
            waterAndFuel.WaterTemperatureBar = Ui<Image>(waterAndFuel.gameObject, "WaterTemperatureBar");
            waterAndFuel.WaterIcon = Ui<Image>(waterAndFuel.gameObject, "WaterIcon");
            waterAndFuel.FuelBar = Ui<Image>(waterAndFuel.gameObject, "FuelBar");
            waterAndFuel.FuelIcon = Ui<Image>(waterAndFuel.gameObject, "FuelIcon");
            waterAndFuel.LabelImages = new[] { Ui<Image>(waterAndFuel.gameObject, "Label") };

            var drivingTime = Panel(dashboard, "DrivingTimeAndKmh").AddComponent<HDES_LSP_DrivingTimeAndKmh>();
            drivingTime.MinutesSlot = Texts(drivingTime.gameObject, "Minute", 2);
            drivingTime.MinuteSeparator = Ui<Text>(drivingTime.gameObject, "Separator");
            drivingTime.SecondsSlot = Texts(drivingTime.gameObject, "Second", 2);
            drivingTime.MinLabel = Ui<Text>(drivingTime.gameObject, "MinLabel");
            drivingTime.SpeedSlot = Texts(drivingTime.gameObject, "Speed", 4);
            drivingTime.SpeedLabel = Ui<Text>(drivingTime.gameObject, "SpeedLabel");
            return dashboard;
        }

        // The instructor's telemetry panel of the truck: the pedals' graph and the consumption and emissions' graph, each
        // with the toggles of its channels (on), and the average consumption's value.
        private static GameObject TruckTelemetryPanel()
        {
            var panel = Panel(null, "TruckTelemetry");
            var pedals = Graph(panel, "CarPedalsGraphManager");
            foreach (var channel in new[] { "Brake", "Accelerator", "Clutch" })
            {
                TellaDorHost.SetSerializedField(pedals, channel + "Toggle", ChannelToggle(pedals.gameObject, channel));
            }
            var consumption = Graph(panel, "ConsumptionEmissionsGraphManager");
            foreach (var channel in new[] { "AverageFuel", "Fuel", "Emission" })
            {
                TellaDorHost.SetSerializedField(consumption, channel + "Toggle", ChannelToggle(consumption.gameObject, channel));
            }
            TellaDorHost.SetSerializedField(consumption, "AverageFuelText", Ui<Text>(consumption.gameObject, "AverageFuelText"));
            return panel;
        }

        // The snowplow's: the snow volume's graph.
        private static GameObject SnowPlowTelemetryPanel()
        {
            var panel = Panel(null, "SnowPlowTelemetry");
            Graph(panel, "SnowVolumeGraphManager");
            return panel;
        }

        // A graph of the panel and its manager, a class of the project's assembly that only the prefab names (the
        // serializer reaches it as Unity's does).
        private static TelemetryGraphManager Graph(GameObject panel, string manager)
        {
            var type = typeof(TelemetryGraphManager).Assembly.GetType(typeof(TelemetryGraphManager).Namespace + "." + manager);
            return (TelemetryGraphManager)Panel(panel, manager).AddComponent(type);
        }

        private static Toggle ChannelToggle(GameObject graph, string name)
        {
            var toggle = Ui<Toggle>(graph, name + "Toggle");
            toggle.isOn = true;
            return toggle;
        }

        // A machine's light indicators: parking brake, rotary lights, engine, temperature, oil, low gas, turtle, seat belt.
        private static void LightIndicators(GameObject dashboard)
        {
            var indicators = Panel(dashboard, "LightIndicators").AddComponent<HDES_LP_LightIndicators>();
            indicators.ParkingBreak = Ui<Image>(indicators.gameObject, "ParkingBrake");
            indicators.Warning = Ui<Image>(indicators.gameObject, "Warning");
            indicators.MotorFailure = Ui<Image>(indicators.gameObject, "MotorFailure");
            indicators.HighTemperature = Ui<Image>(indicators.gameObject, "HighTemperature");
            indicators.OilPressure = Ui<Image>(indicators.gameObject, "OilPressure");
            indicators.FootSwitchRequired = Ui<Image>(indicators.gameObject, "FootSwitchRequired");
            indicators.SlowSpeedMode = Ui<Image>(indicators.gameObject, "SlowSpeedMode");
            indicators.SeatBelt = Ui<Image>(indicators.gameObject, "SeatBelt");
        }

        // A panel with its descriptor, each image of the descriptor a child named after its field.
        internal static T ImagesPanel<T>(GameObject parent, string name) where T : Component
        {
            var descriptor = Panel(parent, name).AddComponent<T>();
            foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(Image)))
            {
                field.SetValue(descriptor, Ui<Image>(descriptor.gameObject, field.Name));
            }
            return descriptor;
        }

        // A dial's needle; its values and angles are the vehicle's settings.
        private static void Dial(HDES_Dashboard dial)
        {
            dial._needle = Needle(dial.gameObject, "Needle", 0, 1, 0f, 0f);
            dial._illumination = Panel(dial.gameObject, "Illumination");
        }

        private static AbstractHComponentDescriptor.Needle Needle(GameObject parent, string name, int min, int max, float minRotation, float maxRotation)
        {
            return new AbstractHComponentDescriptor.Needle
            {
                Pivot = Panel(parent, name).transform, MinValue = min, MaxValue = max, MinValueRotation = minRotation, MaxValueRotation = maxRotation
            };
        }

        // A pedal's bar: its fill, its percentage and the target's marks.
        private static void Pedal(HDES_PedalDescriptor pedal, string name)
        {
            pedal.FillImage = Ui<Image>(pedal.gameObject, name + "Fill");
            pedal.Text = Ui<Text>(pedal.gameObject, name + "Text");
            pedal.TargetTransform = Panel(pedal.gameObject, name + "Target").transform;
            pedal.UpTargetTransform = Panel(pedal.TargetTransform.gameObject, name + "UpTarget").GetComponent<RectTransform>();
            pedal.DownTargetTransform = Panel(pedal.TargetTransform.gameObject, name + "DownTarget").GetComponent<RectTransform>();
        }

        private static Text[] Texts(GameObject parent, string name, int count)
        {
            var texts = new Text[count];
            for (var i = 0; i < count; i++)
            {
                texts[i] = Ui<Text>(parent, name + i);
            }
            return texts;
        }

        // A UI object of the prefab (a RectTransform), under the parent.
        internal static GameObject Panel(GameObject parent, string name)
        {
            var panel = UnityHost.CreatePrefab(name);
            panel.AddComponent<RectTransform>();
            if (parent != null)
            {
                panel.transform.SetParent(parent.transform, false);
            }
            return panel;
        }

        internal static T Ui<T>(GameObject parent, string name) where T : Component
        {
            return Panel(parent, name).AddComponent<T>();
        }

        private static Sprite Sprite(string name)
        {
            var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
