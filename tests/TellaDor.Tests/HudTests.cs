using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // The HUD of a free practice behind the checks: the simulation scene's FSM has the GUI service show the vehicle
    // dashboard's screen when the exercise starts (host/Hud.cs builds the screens and the dashboards that the assets
    // hold); the screen spawns the truck's dashboard and gives each descriptor the component that DescriptorsToHandler
    // pairs with it. The vehicle is driven through the Rewired device; what its engine computes is set on its VPP data bus
    // (the forklift's mast on its AGX constraint), and the data bus service publishes its values. The instructor post's
    // graphs take the telemetry that the simulator (played by the test) sends.
    public class HudTests
    {
        // The GUI service shows the dashboard's screen at the exercise's start: each descriptor of the truck's dashboard
        // has its component; a trigger that names no screen is refused and the screen stays; at the exercise's end the
        // screens made with the scene go (the main menu shows), and the next exercise has a dashboard of its own.
        [Fact]
        public void TheGuiServiceShowsTheDashboardWithTheComponentsOfItsDescriptorsForEachExercise()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var gui = program.Resolve<IGUIService>();
                Assert.Contains("PseudoSimescarGUIService Screen [VehicleDashboard]", program.Log);
                var screen = Assert.IsType<ProxyScreen>(gui.CurrentScreen);
                var dashboard = Assert.IsType<HSCR_VehicleDashboard>(screen.defaultScreen);
                Assert.True(dashboard.gameObject.activeInHierarchy);
                var components = new Dictionary<System.Type, System.Type>
                {
                    { typeof(HDES_Speedometer), typeof(HCOM_SpeedometerHandler) }, { typeof(HDES_Tachometer), typeof(HCOM_TachometerHandler) },
                    { typeof(HDES_TP_Gasoline), typeof(HCOM_GasolineHandler) }, { typeof(HDES_TP_Lights), typeof(HCOM_LightsHandler) },
                    { typeof(HDES_TP_Gear), typeof(HCOM_TP_GearHandler) }, { typeof(HDES_TP_VehicleType), typeof(HCOM_VehicleTypeHandler) },
                    { typeof(HDES_LSP_ExerciseTime), typeof(HCOM_LSP_ExerciseTime) }, { typeof(HDES_LSP_Infractions), typeof(HCOM_LSP_Infractions) },
                    { typeof(HDES_LSP_WeatherAndDayTime), typeof(HCOM_LSP_WeatherAndDayTime) },
                    { typeof(HDES_PedalIndicationPanel), typeof(HCOM_PedalIndicationPanel) }, { typeof(HDES_AcceleratorDescriptor), typeof(HCOM_AcceleratorHandler) }
                };
                foreach (var pair in components)
                {
                    // Inactive children are searched too, since some descriptors, such as the
                    // pedal panel, are hidden until used.
                    var descriptor = dashboard.GetComponentInChildren(pair.Key, true);
                    Assert.NotNull(descriptor.GetComponent(pair.Value));
                }

                gui.ChangeScreen("NoSuchScreen");
                Assert.Contains("PseudoSimescarGUIService Screen [NoSuchScreen] not defined", program.Log);
                // A refused screen change leaves the current screen in place.
                Assert.Same(screen, gui.CurrentScreen);

                program.EndExercise();
                Assert.Equal("HUD_MainMenu(Clone)", ((ProxyScreen)gui.CurrentScreen).defaultScreen.name);
                // A destroyed Unity object compares as false, so this checks that the dashboard
                // went with the exercise's scene even though the reference is still held.
                Assert.False(dashboard);
                program.StartFreePractice();
                var next = ((ProxyScreen)gui.CurrentScreen).defaultScreen;
                Assert.NotSame(dashboard, next);
                // The next exercise's dashboard has a single speedometer handler: the components
                // are not added twice.
                Assert.Single(next.GetComponentsInChildren<HCOM_SpeedometerHandler>(true));
                program.EndExercise();
            }
        }

        // The dashboard follows the truck's values on the data bus: the key's contact lights every telltale for 2 s;
        // with the engine running the needles go to the speed and the engine speed (a speed past the dial stops at its
        // end), the gear shows the manual gearbox's (the free practice's MANUAL) mode and gear, the dipped beams' telltale lights, a turn signal blinks, the
        // hazard lights blink both and light their telltale, and the truck's image shows; stopped, the needles go back, and
        // the key off puts the telltales and the image out.
        [Fact]
        public void TheDashboardFollowsTheTrucksValuesOnTheDataBus()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var bus = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.data;
                    var speedometer = Object.FindObjectOfType<HDES_Speedometer>();
                    var tachometer = Object.FindObjectOfType<HDES_Tachometer>();
                    var lights = Object.FindObjectOfType<HDES_TP_Lights>();
                    var gear = Object.FindObjectOfType<HDES_TP_Gear>();
                    var truckImage = Object.FindObjectOfType<HDES_TP_VehicleType>().TruckSprite.vehicleImage;
                    // At rest both needles point at 210 degrees, the zero of both dials.
                    Assert.Equal((210f, 210f), (Needle(speedometer), Needle(tachometer)));
                    Assert.Equal("rpm\nx1000", tachometer._unitsText.text.Replace(System.Environment.NewLine, "\n"));
                    Assert.Equal(new[] { "", "", "" }, Gear(gear));
                    Assert.False(Lit(lights.BeamLights));

                    // Contact: the telltales' test, then the engine runs.
                    Device.Press(RewiredActions.Vehicle_Key);
                    Assert.True(new[] { lights.BeamLights, lights.FullBeamLights, lights.Warning, lights.LeftBlinker }.All(Lit));
                    // 600000 is 600 rpm on the bus.
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 600000);
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    // 130 frames is about 2.2 s, past the 2 s telltale test, so only the telltales
                    // that have a reason stay lit.
                    UnityHost.Run(130);
                    Assert.False(Lit(lights.BeamLights));
                    Assert.True(truckImage.gameObject.activeSelf);
                    Assert.Equal("TP_RigidTruck_icon", truckImage.sprite.name);

                    // 72 km/h at 1400 rpm in third gear: 2 degrees a km/h and 0.08 a rpm from 210.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 20000);
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 1400000);
                    bus.Set(Channel.Vehicle, VehicleData.GearboxGear, 3);
                    Device.SetButton(RewiredActions.Lights_Dipped_Beam_Headlights, true);
                    Device.SetButton(RewiredActions.Lights_Turn_Left_Signal, true);
                    UnityHost.Run(120);
                    // The data bus holds thousandths: 20000 is 20 m/s, i.e. 72 km/h, so 210 - 72 ×
                    // 2 = 66; 1400000 is 1400 rpm, so 210 - 1400 × 0.08 = 98.
                    Assert.Equal((66f, 98f), (Needle(speedometer), Needle(tachometer)));
                    Assert.Equal(new[] { "M", "3", "" }, Gear(gear));
                    Assert.True(Lit(lights.BeamLights));
                    Assert.Equal(new[] { true, false }, Blinks(lights.LeftBlinker));
                    // The right blinker stays out for the whole window while only the left signal
                    // is on.
                    Assert.Equal(new[] { false }, Blinks(lights.RightBlinker).Distinct());

                    Device.SetButton(RewiredActions.Lights_Turn_Left_Signal, false);
                    Device.SetButton(RewiredActions.Lights_Emergency_Lights, true);
                    UnityHost.Run(2);
                    Assert.True(Lit(lights.Warning));
                    Assert.Equal(new[] { true, false }, Blinks(lights.RightBlinker));

                    // 200 km/h is past the dial's 120: the needle stops at its end.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 55556);
                    UnityHost.Run(120);
                    // 200 km/h would be 210 - 400 = -190 degrees, but the dial ends at 120 km/h,
                    // 210 - 240 = -30, which localEulerAngles reports as 330.
                    Assert.Equal(330f, Needle(speedometer));

                    // The truck stops and the engine winds down: the needles go back; the key off puts the telltales and
                    // the image out.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 0);
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 0);
                    UnityHost.Run(120);
                    Assert.Equal((210f, 210f), (Needle(speedometer), Needle(tachometer)));
                    // The hazard lights go off first so they cannot keep a blinker lit after the
                    // key is off.
                    Device.SetButton(RewiredActions.Lights_Emergency_Lights, false);
                    Device.Press(RewiredActions.Vehicle_Key);
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 0);
                    UnityHost.Run(30);
                    // With the key off the needles stay at rest.
                    Assert.Equal((210f, 210f), (Needle(speedometer), Needle(tachometer)));
                    Assert.False(new[] { lights.BeamLights, lights.Warning, lights.LeftBlinker, lights.RightBlinker }.Any(Lit));
                    Assert.False(truckImage.gameObject.activeSelf);
                }
                finally
                {
                    // Rewired's state outlives the test; resetting it keeps the buttons and axes
                    // set through the device from carrying into the next test.
                    ReInput.Reset();
                }
            }
        }

        // The overlays of the exercise: its clock counts the session time down and empties its bar; the infraction
        // counter shows the count of the category of the last infraction; the weather and daytime icons follow the
        // environment. An exercise without a time limit counts up, and its bar stays.
        [Fact]
        public void TheOverlaysShowTheExercisesClockInfractionsWeatherAndDaytime()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    // SESSION_TIME is in seconds: 600 starts the clock at 10:00.
                    program.StartFreePractice(("SESSION_TIME", "600"), ("WEATHER_TYPE", "CLOUDY"));
                    var time = Object.FindObjectOfType<HDES_LSP_ExerciseTime>();
                    var weather = Object.FindObjectOfType<HDES_LSP_WeatherAndDayTime>();
                    var counters = Object.FindObjectOfType<HDES_LSP_Infractions>();
                    // 125 frames at 60 a second is about 2.1 s, so 597 whole seconds are left and
                    // the bar holds 597/600 = 0.995, checked to two decimals.
                    UnityHost.Run(2 * 60 + 5);
                    Assert.Equal("09:57", Clock(time));
                    Assert.Equal(597f / 600f, time.TimeBar.fillAmount, 2);
                    Assert.Equal(("DAY", "CLOUDY"), (weather.CurrentDayTimeImage.sprite.name, weather.CurrentWeatherImage.sprite.name));

                    var environment = program.Scene.Resolve<IEnvironmentService>();
                    environment.SetModifier(EnvironmentParams.TWeather.RAINY);
                    environment.SetModifier(EnvironmentParams.TDaytime.NIGHT);
                    Assert.Equal(("NIGHT", "RAINY"), (weather.CurrentDayTimeImage.sprite.name, weather.CurrentWeatherImage.sprite.name));

                    // The throttle in neutral with the engine running: a free acceleration (efficiency).
                    var infractions = program.Scene.Resolve<IInfractionService>();
                    var categories = new List<Category>();
                    infractions.SubscribeAnyInfraction(data => categories.Add(data.Category));
                    var bus = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.data;
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    // Half throttle for 30 frames with no gear in, then 12 frames to let the
                    // infraction be raised.
                    UnityHost.Run(30);
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0f);
                    UnityHost.Run(12);
                    Assert.Contains(Category.Efficiency, categories);
                    // The counter shows the count of the last infraction's category, not the
                    // total.
                    var count = infractions.Count(categories.Last());
                    // The counter holds two digits, units first: 7 infractions read "7", "0". This
                    // holds only below 100.
                    Assert.Equal(new[] { (count % 10).ToString(), (count / 10).ToString() }, counters.PraxisSlot.Select(t => t.text));
                    program.EndExercise();

                    // A SESSION_TIME of 0 means no limit: the clock counts up from zero and the
                    // bar stays full.
                    program.StartFreePractice(("SESSION_TIME", "0"));
                    time = Object.FindObjectOfType<HDES_LSP_ExerciseTime>();
                    UnityHost.Run(3 * 60 + 5);
                    Assert.Equal("00:03", Clock(time));
                    Assert.Equal(1f, time.TimeBar.fillAmount);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The snowplow's machinery panel: its light indicators follow the switches (seat belt, turtle mode, rotary lights:
        // push buttons that each press flips) with the key on; a button switched with the key off shows only once the contact's test is over; the fuel and
        // water bars follow the tank and the engine's water, the driving time and the km/h digits the truck's sensors.
        [Fact]
        public void TheMachineryPanelFollowsTheButtonsAndTheDataBus()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice(("VEHICLE_TYPE", Host.SceneEnvironment.SnowPlow));
                    var indicators = Object.FindObjectOfType<HDES_LP_LightIndicators>();
                    var waterAndFuel = Object.FindObjectOfType<HDES_LSP_WaterHeatAndFuel>();
                    var drivingTime = Object.FindObjectOfType<HDES_LSP_DrivingTimeAndKmh>();
                    var bus = ((MotorVehicle)program.Scene.Resolve<IVehicleService>().MainVehicle.Dynamics).VehicleBase.data;
                    UnityHost.Run(2);
                    Assert.Equal((1f, 1f), (waterAndFuel.FuelBar.fillAmount, waterAndFuel.WaterTemperatureBar.fillAmount));
                    Assert.False(Lit(waterAndFuel.FuelIcon));

                    // The turtle switch (a push button) with the key off: not shown.
                    Device.Press(RewiredActions.LogSim_Turtle);
                    // With the key off the switch's press does not show, but the mode is kept: it
                    // shows after the contact.
                    Assert.False(Lit(indicators.SlowSpeedMode));

                    // Contact, the engine runs: after the test of the lights, the unfastened belt and the turtle mode show.
                    Device.Press(RewiredActions.Vehicle_Key);
                    Assert.True(new[] { indicators.SeatBelt, indicators.SlowSpeedMode, indicators.Warning, indicators.ParkingBreak }.All(Lit));
                    bus.Set(Channel.Vehicle, VehicleData.EngineRpm, 700000);
                    bus.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
                    UnityHost.Run(130);
                    // After the test the unfastened belt and the turtle mode stay lit, and the
                    // warning goes out.
                    Assert.Equal((true, true, false), (Lit(indicators.SeatBelt), Lit(indicators.SlowSpeedMode), Lit(indicators.Warning)));

                    Device.Press(RewiredActions.Vehicle_Belt);
                    Device.Press(RewiredActions.LogSim_Turtle);
                    Device.Press(RewiredActions.Lights_RotaryLights);
                    // Each press flips its switch: the belt is fastened, the turtle mode ends, and
                    // the rotary lights light the warning.
                    Assert.Equal((false, false, true), (Lit(indicators.SeatBelt), Lit(indicators.SlowSpeedMode), Lit(indicators.Warning)));

                    // 80 % of fuel; 36 km/h; the engine has run for 5 s.
                    bus.Set(Channel.Vehicle, VehicleData.Speed, 10000);
                    UnityHost.Run(3 * 60);
                    var dataBus = program.Scene.Resolve<IDataBusService>();
                    // The bar's fill is one minus the share: 80 % of fuel fills 0.2, and the water
                    // bar is one minus the temperature over 125.
                    Assert.Equal(1f - 0.8f, waterAndFuel.FuelBar.fillAmount, 2);
                    Assert.Equal(1f - dataBus.Read<float>(DataBusKey.MotorWTem) / 125f, waterAndFuel.WaterTemperatureBar.fillAmount, 3);
                    Assert.True(Lit(waterAndFuel.FuelIcon));
                    // 10000 is 10 m/s, 36 km/h; the slots hold the digits units first, so 36 reads
                    // "6", "3", "0", "0".
                    Assert.Equal(new[] { "6", "3", "0", "0" }, drivingTime.SpeedSlot.Select(t => t.text));
                    // The engine has run since the contact: 130 + 180 frames, about 5.2 s, so the
                    // read value truncates to 5 or 6.
                    var seconds = (int)dataBus.Read<float>(DataBusKey.TimeTravelInSeconds);
                    Assert.InRange(seconds, 5, 6);
                    // The seconds slots hold the units first; the tens are "0" only because the
                    // value is below 10.
                    Assert.Equal(new[] { seconds.ToString(), "0" }, drivingTime.SecondsSlot.Select(t => t.text));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // LOGSIM's forklift: its panel shows the fork's height in cm and its load in kg as its lifter reports them (the
        // mast's constraint, as AGX reports it), the slow speed (turtle) mode of its mast down with the key on, and its
        // drive direction and wheel dial in F with the engine running; a gear with no drive direction (N) puts them out.
        [Fact]
        public void TheForkliftPanelFollowsTheMastAndTheGear()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(Host.LogSim.Product)))
            {
                try
                {
                    program.StartFreePractice();
                    var fork = Object.FindObjectOfType<HDES_LSP_ForkInfo>();
                    var wheelMode = Object.FindObjectOfType<HDES_FennorioLSP_WheelModeInfo>();
                    var slowSpeed = Object.FindObjectOfType<HDES_LSP_LightIndicators>().SlowSpeedMode;
                    // The key is held rather than pressed, so the contact stays on for the rest of
                    // the test.
                    Device.SetButton(RewiredActions.Vehicle_Key1, true);
                    UnityHost.Run(2);
                    Assert.True(Lit(fork.MassIcon));
                    Assert.True(Lit(slowSpeed));

                    ((agx.Constraint1DOF)GameObject.Find("LiftConstraint").GetComponent<AGXUnity.Constraint>().Native).Angle = 1.25;
                    UnityHost.Run(2);
                    // With the mast up, the slow speed mode is off.
                    Assert.False(Lit(slowSpeed));
                    // An angle of 1.25 shows as 125 cm, its digits units first.
                    Assert.Equal(new[] { "5", "2", "1", "0" }, fork.HeightNumbers.Select(t => t.text));
                    Assert.Equal(new[] { "0", "0", "0", "0" }, fork.MassNumbers.Select(t => t.text));

                    Device.Press(RewiredActions.LogSim_GearboxModeF);
                    Assert.Equal((true, false, true), (Lit(wheelMode.Wheel180Forward), Lit(wheelMode.Wheel180Reverse), Lit(wheelMode.RotationDial)));
                    Device.Press(RewiredActions.LogSim_GearboxModeN);
                    // N has no drive direction, so both wheel arrows and the dial go out.
                    Assert.Equal((false, false, false), (Lit(wheelMode.Wheel180Forward), Lit(wheelMode.Wheel180Reverse), Lit(wheelMode.RotationDial)));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The pedal indication panel (what a tutorial sets, as a caller in code here: the driver's targets and the
        // panel's message): hidden until its message, it shows each pedal's position from the data bus and marks its
        // target; a target past the pedal's travel marks its end; a speed target goes to the speedometer, not the panel.
        [Fact]
        public void ThePedalIndicationPanelFollowsTheDriverTargets()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    program.StartFreePractice();
                    var panel = Object.FindObjectOfType<HDES_PedalIndicationPanel>(true);
                    var accelerator = panel.GetComponent<HDES_AcceleratorDescriptor>();
                    var brake = panel.GetComponent<HDES_BrakeDescriptor>();
                    var speedometer = Object.FindObjectOfType<HDES_Speedometer>();
                    // The panel is hidden until its message is shown.
                    Assert.False(panel.gameObject.activeSelf);

                    var gui = program.Resolve<IGUIService>();
                    var message = new PedalIndicationMessageData("tutorial_pedals", null);
                    gui.ShowMessage(message);
                    Assert.True(panel.gameObject.activeSelf);

                    var targets = program.Scene.Resolve<IDriverTargetService>();
                    accelerator.FillImage.rectTransform.sizeDelta = new Vector2(20f, 200f);
                    brake.FillImage.rectTransform.sizeDelta = new Vector2(20f, 200f);
                    targets.SetTarget(DriverTargetService.TargetKey.Accelerator, new RangeTargetValue(0.2f, 0.4f));
                    targets.SetTarget(DriverTargetService.TargetKey.Brake, new RangeTargetValue(0.5f, 1.5f));
                    targets.SetTarget(DriverTargetService.TargetKey.Speedometer, new RangeTargetValue(40f, 60f));
                    // The fills were given a height of 200 so the marks have known places: the
                    // accelerator's 0.2 to 0.4 is 40 to 80.
                    Assert.Equal((40f, 80f), (accelerator.DownTargetTransform.anchoredPosition.y, accelerator.UpTargetTransform.anchoredPosition.y));
                    // The brake's 1.5 is past the pedal's travel, so its upper mark stops at the
                    // fill's end, 200, not 300.
                    Assert.Equal((100f, 200f), (brake.DownTargetTransform.anchoredPosition.y, brake.UpTargetTransform.anchoredPosition.y));
                    Assert.True(accelerator.TargetTransform.gameObject.activeSelf);
                    // The clutch was given no target, so its mark stays hidden.
                    Assert.False(panel.GetComponent<HDES_ClutchDescriptor>().TargetTransform.gameObject.activeSelf);
                    // The speed target marks the speedometer, not a pedal.
                    Assert.True(speedometer._targetTransform.gameObject.activeSelf);

                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.3f);
                    Device.SetAxis(RewiredActions.Vehicle_Brake, 0.75f);
                    UnityHost.Run(2);
                    // The pedal's axis value shows as a percentage and as the fill's share.
                    Assert.Equal(("30%", 0.3f), (accelerator.Text.text, accelerator.FillImage.fillAmount));
                    Assert.Equal(("75%", 0.75f), (brake.Text.text, brake.FillImage.fillAmount));

                    gui.HideMessage(message);
                    Assert.False(panel.gameObject.activeSelf);
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The instructor post (STPI) behind the checks follows a simulator (the test plays it: a UNet server on a loopback
        // port, which sends the student's telemetry); its scene's telemetry is the global telemetry's. The truck's
        // telemetry panel, opened in the exercise (what the PI's telemetry screen, not in the sources, does), draws the
        // pedals, consumption and emissions as the simulator sends them, the snowplow's its snow volume: each channel a
        // point every third of a second,
        // a toggle hides its channel, the average consumption shows as text; the replay's pause stops the points.
        [Fact]
        public void TheInstructorsGraphsDrawTheTelemetryOfTheSimulator()
        {
            var data = InstructorTests.InstructorData();
            // A free port is taken so the test's server cannot collide with another listener.
            var port = NetworkTests.FreePort();
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    InstructorTests.FollowSimulatorsExercise(program, port);
                    // Following the simulator's exercise subscribes the global telemetry.
                    Assert.True(program.Resolve<IGlobalTelemetryService>().AmSubscribedToService());

                    var database = program.Resolve<IVehicleDatabaseService>();
                    // The panel is instantiated directly, as the instructor's telemetry screen
                    // would open it.
                    var panel = program.Scene.InstantiatePrefab(database.GetByMenuKey("RIGID_TRUCK").HudData.telemetryPanel);
                    var pedals = panel.transform.Find("CarPedalsGraphManager");
                    var consumption = panel.transform.Find("ConsumptionEmissionsGraphManager");
                    var snow = program.Scene.InstantiatePrefab(database.GetByMenuKey(Host.SceneEnvironment.SnowPlow).HudData.telemetryPanel).transform.Find("SnowVolumeGraphManager");
                    Telemetry((TelemetryId.BrakePedal, 0.25f), (TelemetryId.GasPedal, 0.5f), (TelemetryId.ClutchPedal, 1f),
                        (TelemetryId.AverageFuelConsumption, 30.5f), (TelemetryId.FuelConsumption, 32f), (TelemetryId.Emissions, 790f), (TelemetryId.SnowVolume, 2f));
                    // One message then 60 frames, a second, with a point every third of a second,
                    // gives three points in each of the three channels.
                    Assert.Equal(new[] { 3, 3, 3 }, Points(pedals));
                    Assert.Equal(new[] { 3, 3, 3 }, Points(consumption));
                    Assert.Equal(3, Line(snow, 0).positionCount);
                    // The average consumption shows with two decimals.
                    Assert.Equal("30.50", consumption.Find("AverageFuelText").GetComponent<Text>().text);
                    // The pedals' values in the channels' range (the brake, the lowest, at the bottom; the clutch at the top).
                    var brake = Line(pedals, 0);
                    var clutch = Line(pedals, 2);
                    // The brake, at 0.25 the lowest value sent, sits below the clutch at 1.
                    Assert.True(brake.GetPosition(brake.positionCount - 1).y < clutch.GetPosition(clutch.positionCount - 1).y);

                    pedals.Find("ClutchToggle").GetComponent<Toggle>().isOn = false;
                    Assert.False(Line(pedals, 2).gameObject.activeSelf);

                    program.Resolve<PauseReplaySignal>().Fire();
                    var paused = Points(consumption);
                    Telemetry((TelemetryId.FuelConsumption, 40f));
                    // While the replay is paused, a new telemetry message adds no point.
                    Assert.Equal(paused, Points(consumption));
                    program.Resolve<PlayReplaySignal>().Fire();
                    Telemetry((TelemetryId.FuelConsumption, 40f));
                    // Channel 1 of the consumption graph gains points again once the replay plays.
                    Assert.True(Points(consumption)[1] > paused[1]);

                    // The simulator ends its exercise.
                    NetworkServer.SendToAll((short)NetMessageType.SIM_CLOSE_SESSION, new EmptyNetMessage());
                    // The simulator's close message sends the instructor's FSM back to its
                    // sessions state, which unsubscribes the telemetry.
                    Assert.True(NetworkTests.RunUntil(() => GameObject.Find("STPISimulatorFSM(Clone)").GetComponent<PlayMakerFSM>().ActiveStateName == "Sessions"));
                    Assert.False(program.Resolve<IGlobalTelemetryService>().AmSubscribedToService());
                }
                finally
                {
                    // UNet's NetworkServer is static; shutting it down frees the port and the
                    // server for the next test, even when an assertion failed.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The simulator's telemetry message, then a second of frames.
        private static void Telemetry(params (TelemetryId Id, float Value)[] values)
        {
            NetworkServer.SendToAll((short)NetMessageType.TELEMETRY, new TelemetryNetMessage(values.Select(v => v.Id.Id).ToArray(), values.Select(v => v.Value).ToArray()));
            for (var i = 0; i < 60; i++)
            {
                UnityHost.Frame();
                // Each frame also lets a millisecond of wall-clock time pass, so the second of
                // frames spans real time as well.
                System.Threading.Thread.Sleep(1);
            }
        }

        private static LineRenderer Line(Transform graph, int channel)
        {
            return graph.Find("GraphChannel_" + channel).GetComponent<LineRenderer>();
        }

        private static int[] Points(Transform graph)
        {
            return Enumerable.Range(0, 3).Select(channel => Line(graph, channel).positionCount).ToArray();
        }

        // A needle's angle, rounded to the degree.
        private static float Needle(HDES_Dashboard dial)
        {
            // localEulerAngles gives z in 0 to 360, so a needle past zero reads as the angle plus
            // 360; rounding keeps float noise out of the exact comparisons.
            return Mathf.Round(dial._needle.Pivot.localEulerAngles.z);
        }

        private static string[] Gear(HDES_TP_Gear gear)
        {
            return new[] { gear.Mode.text, gear.BigGears.Gear.text, gear.LittleGears.Gear.text };
        }

        private static bool Lit(Image telltale)
        {
            // Only full alpha counts as lit; a telltale fading in or out counts as out.
            return telltale.color.a == 1f;
        }

        // The telltale over 0.6 s: on and off (in the order first seen).
        private static bool[] Blinks(Image telltale)
        {
            var seen = new List<bool>();
            // 36 frames at 60 a second is 0.6 s, long enough for a blinker to show both states.
            for (var i = 0; i < 36; i++)
            {
                UnityHost.Frame();
                seen.Add(Lit(telltale));
            }
            // Distinct keeps the order in which values were first seen, so { true, false } means
            // the telltale was on before it went off within the window.
            return seen.Distinct().ToArray();
        }

        private static string Clock(HDES_LSP_ExerciseTime time)
        {
            // Slot 0 of each pair holds the units, slot 1 the tens.
            return time.MinutesSlot[1].text + time.MinutesSlot[0].text + ":" + time.SecondsSlot[1].text + time.SecondsSlot[0].text;
        }
    }
}
