/*
 * Builds an on-screen IMGUI report of vehicle state and shows it in a box with a scroll view.
 * Start must run before drawing: it finds the vehicle among the children and caches each interface
 * once, and any that are not found stay null. While showData is set, every OnGUI call rebuilds the
 * shared text field section by section, using info as a scratch buffer. It then sizes the box from
 * the text's line count and draws it. ShowData also drives the built-in VPTelemetry display, whose
 * own hotkey is switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics.Components;
using System;
using VehiclePhysics;
using VehicleDynamics.Sensor;
using System.Linq;

namespace VehicleDynamics
{
    public class ExtendedTelemetryGUI : MonoBehaviour
    {
        /// <summary>
        /// These four flags default to shown and the ones below default to hidden. Engine, doors,
        /// rigidbody, bulldozer, snow plow, steer and lifter have no flag: those sections appear
        /// whenever their component exists.
        /// </summary>
        public bool showWind = true;
        public bool showIgnition = true;
        public bool showManeuver = true;
        public bool showLean = true;
        /// <summary>
        /// Upper bound for the box height in UpdateRect; the scroll view takes up the overflow.
        /// </summary>
        public float maxHeight = 300f;
        /// <summary>
        /// Top edge of the box, reapplied on every UpdateRect call, so changing it at runtime moves
        /// the panel.
        /// </summary>
        public float yPos = 300f;
        /// <summary>
        /// Its lineHeight drives the height estimate, and it is the style used to draw the report
        /// label.
        /// </summary>
        public GUIStyle style = new GUIStyle();

        private IVehicle vehicle;
        /// <summary>
        /// Non-null only when the found vehicle is a Trailer instance; it gates the trailer
        /// section.
        /// </summary>
        private Trailer trailer;
        private ISensorController sensorController;
        private IFuelTank fuelTank;
        private IEngine engine;
        private IGearPreselector preselectorQuery;
        private ISpeedControlDevice speedControlQuery;
        private IAids aidsQuery;
        private ICargo cargoQuery;
        private IDragForce windForce;
        private IVehicleInput inputQuery;
        private IFifthWheel fifthWheelQuery;
        private IWheels wheels;
        private IIgnitionController ignitionController;
        private IManeuver maneuverController;
        private IMotorcycleLean leanController;
        private ISnowPlow snowPlow;
        private IBulldozer bulldozer;
        private IDoorCollection doorCollection;
        private IInclinometer inclinometer;
        private IVehicleRigidbody vehicleRigidbody;
        private ISteer steer;
        private ILifter lifter;

        /// <summary>
        /// Kept between OnGUI calls so the scroll position persists while the text is rebuilt.
        /// </summary>
        private Vector2 scroll = Vector2.zero;
        public bool showData = false;
        public bool showWheels = false;
        public bool showVehicle = false;
        public bool showSensors = false;
        public bool showFuel = false;
        public bool showAids = false;
        public bool showSpeedControl = false;        
        public bool showCargo = false;
        public bool showInclinometer = false;

        /// <summary>
        /// Report text, cleared and rebuilt by GetInfo on each draw.
        /// </summary>
        string text = string.Empty;
        int numLines = 0;
        /// <summary>
        /// x and width are fixed in Start; UpdateRect changes only height and y.
        /// </summary>
        Rect boxRect;
        /// <summary>
        /// Scratch line buffer that the section methods overwrite or append to before adding it to
        /// text.
        /// </summary>
        string info = string.Empty;
        private VehiclePhysics.VPTelemetry basicTelemetry;

        void Start()
        {            
            // numLines is still 0 at this point, so the height is 0 + 24 + 8 = 32 and the box
            // starts 72 pixels tall. UpdateRect replaces this height before the first draw.
            var height = numLines * style.lineHeight + 24f + 8f;
            boxRect = new Rect(8f, yPos, 740f, height + 40f);
            // Passing true also finds a VPTelemetry on an inactive child.
            basicTelemetry = GetComponentInChildren<VehiclePhysics.VPTelemetry>(true);
            // GetVehicles must come first because GetComponents dereferences vehicle.
            GetVehicles();
            GetComponents();
            ShowData(showData);
            if (basicTelemetry != null)
            {
                // With its hotkey off, this display's visibility is set through ShowData.
                basicTelemetry.enableHotKey = false;
            }
        }

        /// <summary>
        /// Public toggle that keeps showData and the built-in telemetry's showTelemetry equal; it
        /// does nothing extra when no VPTelemetry was found.
        /// </summary>
        public void ShowData(bool show)
        {
            showData = show;

            if (basicTelemetry != null)
            {
                basicTelemetry.showTelemetry = show;
            }
        }

        private void GetVehicles()
        {
            vehicle = GetComponentInChildren<IVehicle>();
            // The as-cast gives null for any vehicle that is not a Trailer.
            trailer = vehicle as Trailer;            
        }

        private void GetComponents()
        {            
            // Each lookup may give null, and each section tests its own interface before use.
            // wheels is the exception: it is taken from vehicle.Wheels rather than looked up.
            sensorController = vehicle.GetInteriorComponent<ISensorController>();
            windForce = vehicle.GetInteriorComponent<IDragForce>();
            cargoQuery = vehicle.GetInteriorComponent<ICargo>();
            aidsQuery = vehicle.GetInteriorComponent<IAids>();
            inputQuery = vehicle.GetInteriorComponent<IVehicleInput>();
            wheels = vehicle.Wheels;
            fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
            ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();            
            maneuverController = vehicle.GetInteriorComponent<IManeuver>();
            leanController = vehicle.GetInteriorComponent<IMotorcycleLean>();
            fifthWheelQuery = vehicle.GetInteriorComponent<IFifthWheel>();
            preselectorQuery = vehicle.GetInteriorComponent<IGearPreselector>();
            speedControlQuery = vehicle.GetInteriorComponent<ISpeedControlDevice>();
            snowPlow = vehicle.GetInteriorComponent<ISnowPlow>();
            doorCollection = vehicle.GetInteriorComponent<IDoorCollection>();
            inclinometer = vehicle.GetInteriorComponent<IInclinometer>();
            engine = vehicle.GetInteriorComponent<IEngine>();
            bulldozer = vehicle.GetInteriorComponent<IBulldozer>();
            vehicleRigidbody = vehicle.GetInteriorComponent<IVehicleRigidbody>();
            steer = vehicle.GetInteriorComponent<ISteer>();
            lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        private void GetInfo()
        {
            // Clearing first keeps the report from growing across calls; the order of the calls
            // below is the order of the sections on screen.
            text = string.Empty;
            GetWheelsInfo();            
            GetVehicleInfo();
            GetDoorsInfo();
            GetEngineInfo();
            GetIgnitionInfo();
            GetLeanInfo();
            GetFuelInfo();
            GetSpeedControlInfo();            
            GetAidsInfo();
            GetCargoInfo();
            GetWindInfo();
            GetBulldozerInfo();
            GetSnowPlowInfo();
            GetManeuverInfo();
            GetSensorsInfo();
            GetInclinometerInfo();
            GetRigidbodyInfo();
            GetSteerInfo();
            GetLifterInfo();
        }

        private void GetWheelsInfo()
        {            
            if (!showWheels)
            {
                return;
            }
            text += "-- Wheels data --\n";
            text += GetWheelTitle();

            // Wheel states are enumerated twice: once for the aligned table rows, then for the
            // velocity lines.
            foreach (var wheelState in wheels.WheelStates())
            {
                text += GetWheelStateInfo(wheelState);
            }
            text += "\n";

            foreach (var wheelState in wheels.WheelStates())
            {                
                text += $"{wheelState.wheelColName} Angular Velocity: {wheelState.angularVelocity}, Linear Velocity: {wheelState.wheelVelocity: F3}\n";
            }
            text += "\n";            
        }

        string GetWheelTitle()
        {            
            // A negative alignment pads on the right, so each header is left-aligned in a
            // 16-character column that matches the row widths in GetWheelStateInfo.
            return $"{"Name",-16}{"Ground Material",-16}{"Grip",-16}{"Drag",-16}{"Ground Rumble",-16}\n";
        }

        string GetWheelStateInfo(IWheelState wheelState)
        {
            string colliderName = wheelState.wheelColName;
            var ground = wheelState.groundMaterial;
            // A wheel without ground data shows name "?", grip 1, drag 0 and roughness 0.
            string material = ground != null && ground.physicMaterial != null ? ground.physicMaterial.name : "?";
            float grip = ground != null ? ground.grip : 1f;
            float drag = ground != null ? ground.drag : 0f;
            // When customData is set, it must be an ExtendedGroundMaterial, or the cast throws
            // InvalidCastException.
            float rough = ground != null && ground.customData != null ? ((ExtendedGroundMaterial)ground.customData).rough : 0f;
            // Each value is left-aligned in 16 characters; grip 0.8 prints as "0.80" followed by
            // 12 spaces.
            return $"{colliderName,-16}{material,-16}{grip,-16:F2}{drag,-16:F2}{rough,-16}\n";
        }

        private void GetVehicleInfo()
        {
            if (!showVehicle)
            {
                return;
            }
            text += "-- Vehicle Info --\n";
            info = $"| {"Sleep Criteria: ",-10}{vehicle.Wheels.GetSleepCriteria(),-5} | {"Wheel Sleep Velocity: ",-10}{vehicle.Wheels.GetWheelSleepVelocity(),-5:f2} |\n";
            text += info;
            text += "\n";

            // The truck and trailer sections are nested under the vehicle section, so they print
            // only when showVehicle is set, and each also tests it itself.
            GetTruckInfo();
            GetTrailerInfo();
        }

        private void GetEngineInfo()
        {
            if (engine == null)
            {
                return;
            }
            text += "-- Engine Info --\n";
            // A -10 alignment pads only strings shorter than 10 characters, so longer labels here
            // and below print unpadded; the -5 on values works the same way.
            info = $"| {"Is Working:",-10}{engine.IsWorking(),-5}\n";
            
            text += info;
            text += "\n";
        }

        private void GetRigidbodyInfo()
        {
            if (vehicleRigidbody == null)
            {
                return;
            }

            text += "-- Rigidbody --\n";
            // The inertia values print with their default ToString formatting, so -5 pads them
            // only if that text is under five characters.
            info = $"| {"Mass:",-10}{vehicleRigidbody.Mass,-5:F2} |" +
                $"{"Inertia Tensor:",-10}{vehicleRigidbody.IntertiaTensor,-5} | " +
                $"{"Inertia Tensor Rotation:",-10}{vehicleRigidbody.InertiaTensorRotation,-5}\n";
            text += info;
            text += "\n";
        }

        private void GetIgnitionInfo()
        {
            if (!showIgnition || ignitionController == null)
            {
                return;
            }
            text += "-- Ignition Info --\n";
            info = $"| {"Key:",-10}{ignitionController.KeyStatus,-5} | " +
                $"{"Status:",-10}{ignitionController.Status,-5} | " +
                $"{"Blocked:",-10}{ignitionController.IsBlocked,-5}\n";
            text += info;
            text += "\n";
        }

        private void GetDoorsInfo()
        {
            if (doorCollection == null)
            {
                return;
            }
            text += "-- Doors Info --\n";
            // This section appends no blank line, so the next header follows it directly.
            info = $"| {"Doors Open:",-10}{DoorsInfo(doorCollection),-5}\n";
            text += info;
        }

        private void GetTruckInfo()
        {
            // Both the fifth-wheel and preselector interfaces must exist for this section to
            // print.
            if (!showVehicle || fifthWheelQuery == null || preselectorQuery == null)
            {
                return;
            }

            text += "-- Truck Info --\n";
            info = $"| {"Fifh Wheel Coupled:",-10}{fifthWheelQuery.IsCoupled,-5}\n";
            text += info;
            info = $"{"Has Preselected Gear:",-16}{preselectorQuery.HasPreselectedGear,-16}" +
                $"{"Preselected:",-16}{preselectorQuery.PreselectedGear,-16}\n";
            text += info;
            text += "\n";
        }

        private void GetTrailerInfo()
        {
            if (!showVehicle || trailer == null)
            {
                return;
            }

            text += "-- Trailer --\n";
            // The brake state is read through the vehicle input interface, not through trailer.
            info = $"| {"Trailer Brake:",-10}{inputQuery.IsTrailerBrake(),-5}\n";
            text += info;
            text += "\n";
        }

        private void GetLeanInfo()
        {
            if (!showLean || leanController == null)
            {
                return;
            }
            text += "-- Lean --\n";
            info = $"| {"Input:",-10}{leanController.LeanInput,-5:f2} |\n";            
            text += info;            
            text += "\n";
        }

        private void GetFuelInfo()
        {
            if (!showFuel || fuelTank == null)
            {
                return;
            }

            text += "-- Fuel --\n";
            // The p format multiplies by 100, so FillRate is read as a 0–1 fraction: 0.456 prints
            // as 45.60 with a percent sign.
            info = $"| {"Capacity (L):",-10}{fuelTank.Capacity,-5:f2} | " +
                $"{"Quantity (L):",-10}{fuelTank.Quantity,-5:f2} | " +
                $"{"Fill Level (%):",-10}{fuelTank.FillRate,-5:p2} | " +
                $"{"Range (km):",-10}{fuelTank.Range,-5:f2}\n";
            text += info;

            info = $"| {"Fuel Rate (g/s):",-10}{fuelTank.FuelRate,-5:f2} | " +
                $"{"Consumption (ml):",-10}{1000f * fuelTank.DeltaConsumption,-5:f2} | " +
                $"{"Consumption (l/100 km):",-10}{fuelTank.Consumption,-5:f2} | " +
                $"{"Mean consumption (l/100 km):",-10}{fuelTank.MeanConsumption,-5:f2}\n";
            text += info;

            info = $"| {"Accumulated Consumption (l):",-10}{fuelTank.AccumulatedConsumption,-5:f2} |\n";
            text += info;

            info = $"| {"Instantaneous Emissions (g/km): ",-10}{fuelTank.EmissionsInGramsPerKm,-5:f2} | " +
                $"{"Mean Emissions (g/km):",-10}{fuelTank.MeanEmissionsInGramsPerKm,-5:f2} | " +
                $"{"Accumulated Emissions (Kg):",-15}{fuelTank.AccumulateEmissionsCo2InKg,-5:f2}\n";
            text += info;

            text += "\n";
        }

        private void GetSpeedControlInfo()
        {            
            if (!showSpeedControl || speedControlQuery == null)
            {
                return;
            }

            text += "-- Speed Control --\n";
            // Each label and value is separated by a literal space in addition to the alignment
            // padding.
            info = $"| {"Cruise Control Enabled:",-10} {speedControlQuery.IsCruiseControlEnabled,-5} | " +
                $"{"Speed Limiter Enabled:",-10} {speedControlQuery.IsSpeedLimiterEnabled,-5}\n";
            text += info;

            info = $"| {"Mode:",-10} {speedControlQuery.CurrentMode,-5} | " +
                $"{"Status:",-10} {speedControlQuery.CurrentStatus,-5}\n";
            text += info;

            info = $"| {"Is Preselected:",-10} {speedControlQuery.IsPreselected,-5} | " +
                $"{"Is Activated:",-10} {speedControlQuery.IsActive,-5}\n";
            text += info;

            info = $"| {"Target Speed (Km/h): ",-10} {speedControlQuery.TargetSpeedInKmH,-5:f2} | " +
                $"{"Speed Limit (m/s): ",-10} {speedControlQuery.SpeedLimit,-5} | " +
                $"{"Cruise Speed (m/s): ",-10}{speedControlQuery.CruiseSpeed,-5:f2}|\n";
            text += info;

            info = $"| {"Is Triying to Move Faster Than SpeedLimit:",-10} {speedControlQuery.IsTriyingMoveFasterThanSpeedLimit,-5} |\n";
            text += info;

            text += "\n";
        }

        private void GetAidsInfo()
        {
            if (!showAids || aidsQuery == null)
            {
                return;
            }
            text += "-- Aids --\n";
            info = $"|{"Differential Lock:",-10} {aidsQuery.IsDifferentialLockActive,-5}\n";
            text += info;

            // ABS, ESP and ASR each get one line with the same three states: enabled, active and
            // engaged.
            info = $"|{"ABS",-10} : {"Enabled",-10} {aidsQuery.IsAbsEnabled,-5} | " +
                $"{"Active",-10} {aidsQuery.IsAbsActive,-5} | " +
                $"{"Engaged:",-10} {aidsQuery.IsAbsEngaged,-5}\n";
            text += info;

            info = $"|{"ESP",-10} : {"Enabled",-10} {aidsQuery.IsEspEnabled,-5} | " +
                $"{"Active",-10} {aidsQuery.IsEspActive,-5} | " +
                $"{"Engaged:",-10} {aidsQuery.IsEspEngaged,-5}\n";
            text += info;

            info = $"|{"ASR",-10} : {"Enabled",-10} {aidsQuery.IsAsrEnabled,-5} | " +
                $"{"Active",-10} {aidsQuery.IsAsrActive,-5} | " +
                $"{"Engaged:",-10} {aidsQuery.IsAsrEngaged,-5}\n";
            text += info;

            text += "\n";
        }

        private void GetSensorsInfo()
        {
            if (!showSensors || sensorController == null)
            {
                return;
            }

            text += "-- Sensors --\n";
            // Sensor rows use fixed column widths of 25, 16 and 22 characters so the rows line up
            // in a monospaced font.
            info = $"{"Time:",-25}" +
                $"{"Seconds:",-16}" +
                $"{sensorController.TimeInSeconds,-22:F2}" +
                $"{"HH:MM:",-5}" +
                $"{sensorController.TimeInHhMm,-22}\n";
            text += info;

            info = $"{"Acceleration:",-25}" +
                $"{"Normalized:",-16}" +
                $"{FormatVector3(sensorController.LocalAccelerationNormalized),-22}" +
                $"{"Raw:",-5}" +
                $"{FormatVector3(sensorController.LocalAcceleration),-22}" +
                $"{"ForPlatform:",-8}" +
                $"{FormatVector3(sensorController.LocalAccelerationForPlatform),-22}\n";
            text += info;

            info = $"{"Rotation:",-25}" +
                $"{"Normalized:",-16}" +
                $"{FormatVector3(sensorController.RotationNormalized),-22}" +
                $"{"Raw:",-5}" +
                $"{FormatVector3(sensorController.RotationRaw),-22}" +
                $"{"Slope:",-8}" +
                $"{sensorController.SlopePercentage,-22:P2}\n";
            text += info;

            info = $"{"Engine Vibration: ",-25}" +
                $"{"Normalized: ",-16}" +
                $"{sensorController.EngineVibrationNormalized,-22:F2}" +
                $"{"Raw: ",-5}" +
                $"{sensorController.EngineVibrationRaw,-22:F2}\n";
            text += info;

            info = $"{"Other Engine Vibrations",-25}" +
                $"{"Starting: ",-10}" +
                $"{sensorController.EngineStartingVibrationNormalized,-10:F2}" +
                $"{"Stalling: ",-10}" +
                $"{sensorController.EngineStallingVibrationNormalized,-10:F2}" +
                $"{"Stopping: ",-10}" +
                $"{sensorController.EngineStoppingVibrationNormalized,-10:F2}\n";
            text += info;

            info = $"{"Ground Vibration: ",-25}" +
                $"{"Normalized: ",-16}" +
                $"{sensorController.GroundVibrationNormalized,-22:F2}\n";
            text += info;

            info = $"{"ABS: ",-25}" +
                $"{"Normalized: ",-16}" +
                $"{sensorController.AbsVibrationNormalized,-22:F2}\n";
            text += info;

            info = $"{"SelfAlignment Torque: ",-25}" +
                $"{"Normalized: ",-16}" +
                $"{sensorController.SelfAlignmentTorqueNormalized,-22:F2}" +
                $"{"Raw: ",-5}" +
                $"{sensorController.SelfAligmentTorqueRaw,-22:F2}\n";
            text += info;

            info = $"{"Suspension: ",-25}" +
                $"{"Stability: ",-16}" +
                $"{sensorController.SuspensionStability,-22:F2}" +
                $"{"Is Stable: ",-5}" +
                $"{sensorController.IsSuspensionStable,-22}\n";
            text += info;

            info = $"{"Temperature: ",-25}" +
                $"{"Engine: ",-16}" +
                $"{sensorController.EngineTemperature,-22:F2}" +
                $"{"Oil: ",-5}" +
                $"{sensorController.OilTemperature,-22:F2}\n";
            text += info;

            info = $"{"Speed: ",-25}" +
                $"{"Instantaneous: ",-16}" +
                $"{sensorController.SpeedInKmPerHour,-22:F2}" +
                $"{"Mean: ",-5}" +
                $"{sensorController.MeanSpeedInKmPerHour,-22:F2}\n";
            text += info;

            info = $"{"Velocity:",-25}" +
                $"{"Raw Local:",-16}" +
                $"{FormatVector3(sensorController.LocalVelocityRawInMeterPerSeconds),-22}\n";
            text += info;

            info = $"{"Odometer: ",-25}" +
                $"{"Distance: ",-16}" +
                $"{sensorController.DistanceTraveledInKilometers,-22:F3}" +
                $"{"Recorder: ",-5}" +
                $"{sensorController.DistanceRecorder,-22:F2}\n";
            text += info;
            text += "\n";
        }

        private void GetCargoInfo()
        {
            if (!showCargo || cargoQuery == null)
            {
                return;
            }
            text += "-- Cargo --\n";
            // Tare and payload are formatted to whole numbers before alignment: 1234.6 becomes
            // "1235".
            info = $"| {"Tare:",-10}{cargoQuery.Tare.ToString("f0"),-5} |";
            info += $"| {"Payload:",-10}{cargoQuery.Payload.ToString("f0"),-5} |";
            info += $"| {"Load:",-10}{cargoQuery.LoadWeight,-5} |";
            info += $"| {"Whole:",-10}{cargoQuery.WholeWeight,-5}| ";
            info += "\n";
            info += $"| {"Type:",-10}{cargoQuery.Type,-5}|\n";

            info += $"| {"Is Empty:",-10}{cargoQuery.IsEmpty(),-5} |";
            info += $"| {"Is Full:",-10}{cargoQuery.IsFull(),-5} |";
            // FillLevel prints as a percentage, so a value of 1 shows 100.00.
            info += $"| {"Fill Level:",-10}{cargoQuery.FillLevel(),-5:p2}\n";

            info += $"| {"Load Position:",-10} {"Lateral",-10}{cargoQuery.LateralPosition,-5} | " +
                $"{"Vertical",-10}{cargoQuery.VerticalPosition,-5} | " +
                $"{"Longitudinal",-14}{cargoQuery.LongitudinalPosition,-5}\n";

            info += $"| {"Viscosity: ",-10} {cargoQuery.Viscosity,-10}|\n";
            text += info;            
            text += "\n";
        }

        private void GetWindInfo()
        {
            if (!showWind || windForce == null)
            {
                return;
            }

            text += "-- Wind --\n";
            info = $"| {"Velocity",-25} {"Main:",-10}{windForce.DragMainVelocity,-5} | {"Gust:",-10}{windForce.DragGustModifier,-5:F2} | {"Total:",-10}{windForce.DragFinalVelocity,-5}\n";
            info += $"| {"Correction Factor:",-10}{windForce.CorrectionFactor,-5:F2} |" +
                $"{"Oclussion:",-10}{windForce.HasOcclusion,-5} | {"Drag:",-10}{windForce.DragCoefficient,-5}\n";
            info += $"| {"Area:",-10}{windForce.Area,-5:F2} | {"Force:",-10}{windForce.Force,-5} | {"Magnitude:",-10}{windForce.ForceMagnitude,-5:F2}\n";
            // The angle of attack is printed after passing through MathUtils.ToNegativeAngle, not
            // as stored.
            info += $"| {"Local Force:",-10}{windForce.LocalForce,-5} | {"Angle of Attack:",-10}{MathUtils.ToNegativeAngle(windForce.AngleOfAttack), -5}\n";
            text += info;
            text += "\n";
        }

        private void GetBulldozerInfo()
        {
            if (bulldozer == null)
            {
                return;
            }

            text += "-- Bulldozer -- \n";
            info = $"|{"Idle Control:",-10}{bulldozer.IdleControlInput, -5:f2} | {"Decelerator Control:",-10}{bulldozer.DeceleratorControlInput, -5:f2} | {"Is Conta-rotating:",-10}{bulldozer.IsContraRotating, -5:f2}\n";
            text += info;
            text += "\n";
        }

        private void GetSnowPlowInfo()
        {
            if (snowPlow == null)
            {
                return;
            }

            text += "-- Snow Plow --\n";
            info = $"| {"Force:",-10}{snowPlow.Force,-5:F2}\n";
            // The left and right blades each add one line, built by SnowBladeInfo.
            info += SnowBladeInfo("Left Blade: ", snowPlow.LeftBlade);
            info += SnowBladeInfo("Right Blade: ", snowPlow.RightBlade);
            text += info;
            text += "\n";
        }

        /// <summary>
        /// Formats one blade as a title column of 25 characters followed by height, turn percentage
        /// and throwing distance to two decimals.
        /// </summary>
        string SnowBladeInfo(string title, IBlade blade)
        {
            return $"| {title,-25} {"Affected Height: ",-10}{blade.AffectedHeight,-5:F2} " +
                $"| {"Turn Percentage: ",-10}{blade.TurnPercentage,-5:F2} " +
                $"| {"Throwing Distance:",-10}{blade.ThrowingDistance,-5:F2}\n";
        }

        private void GetManeuverInfo()
        {
            if (!showManeuver || maneuverController == null)
            {
                return;
            }

            text += "-- Maneuver --\n";
            info = $"| {"Input:",-10}{maneuverController.Input,-5:F2} |" +
                $"{"Raw Force:",-10}{maneuverController.RawForce,-5:F2} | " +
                $"{"Result:",-10}{maneuverController.ResultForce,-5}\n";
            text += info;
            text += "\n";
        }

        private void GetInclinometerInfo()
        {
            if (!showInclinometer || inclinometer == null)
            {
                return;
            }
            // Header text for the inclinometer's roll and pitch readings.
            text += "-- Pickup 4x4 --\n";
            info = $"{"Rolling: ",-10}{inclinometer.Rolling,-5:F2} |" +
                $"{"Pitching: ",-10}{inclinometer.Pitching,-5:F2}\n";
            text += info;
            text += "\n";
        }

        /// <summary>
        /// Unity may call OnGUI several times per frame, once per GUI event, and each call rebuilds
        /// the whole report. When showData is false, nothing is built or drawn.
        /// </summary>
        private void OnGUI()
        {
            if (!showData)
            {
                return;
            }
            GetInfo();
            UpdateRect();
            // The area is drawn with the skin's Box style and the title; the 20-pixel space keeps
            // the label below that title.
            GUILayout.BeginArea(boxRect, "Vehicle Dynamics", GUI.skin.GetStyle("Box"));
            GUILayout.Space(20f);
            // The returned value is stored back into scroll so the view keeps its position.
            scroll = GUILayout.BeginScrollView(scroll);
            GUILayout.Label(text, style);
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        private void UpdateRect()
        {
            // The line count is the newline count plus one. With 30 newlines and a lineHeight of
            // 15, height = 31 × 15 + 32 = 497, so the box would be 537, and maxHeight 300 caps it
            // at 300.
            numLines = text.Where(c => c == '\n').Count() + 1;

            var height = numLines * style.lineHeight + 24f + 8f;
            boxRect.height = Mathf.Min(height + 40f, maxHeight);
            boxRect.y = yPos;
        }

        private string FormatVector3(Vector3 vector3)
        {
            // Each component is right-aligned in five characters with two decimals: (1.5, -0.25,
            // 10) prints as "( 1.50, -0.25, 10.00)".
            return $"({vector3.x,5:f2}, {vector3.y,5:f2}, {vector3.z,5:f2})";
        }

        private string DoorsInfo(IDoorCollection doorsQuery)
        {
            string info = string.Empty;
            // Prints True or False for each door in collection order, each followed by a space; an
            // empty collection gives an empty string.
            foreach (bool state in doorsQuery.DoorsState)
            {
                info += state.ToString() + " ";
            }
                        
            return info;
        }

        private void GetSteerInfo()
        {
            if (steer == null)
            {
                return;
            }
            // The steer section is whatever the steer object's ToString returns, set between
            // newlines; the lifter section below is built the same way.
            text += "\n";
            text += steer.ToString();
            text += "\n";
        }

        private void GetLifterInfo()
        {
            if (lifter == null)
            {
                return;
            }
            text += "\n";
            text += lifter.ToString();
            text += "\n";
        }
    }
}
