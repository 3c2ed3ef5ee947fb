/*
 * Defines a fixed set of telemetry channels as public static TelemetryId instances, each holding
 * an integer id, a header string and a name, all created through a private constructor. The first
 * time the type is used, the static constructor takes the instances returned by
 * ReflectionUtils.GetAllPublicStaticFieldsInType and adds each one to three dictionaries keyed by
 * id, header and name. The three static lookup methods read those dictionaries. Every key must be
 * unique within its own dictionary. A repeated id, header or name makes Dictionary.Add throw
 * inside the type initializer, after which any access to the type throws
 * TypeInitializationException.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryId
    {
        /// <summary>
        /// Ids start at 0 and rise by one per line up to 168, so each id equals the entry's
        /// position in this list. This header joins three labels with ';', the same separator
        /// TelemetryService writes between columns. GetTelemetryByHeader needs the whole string
        /// "PosX;PosY;PosZ"; "PosX" on its own is not a key and throws KeyNotFoundException.
        /// </summary>
        public static TelemetryId UserPosition = new TelemetryId(0, "PosX;PosY;PosZ", nameof(UserPosition));
        /// <summary>
        /// Header and name differ here. GetTelemetryByHeader("Speed") and
        /// GetTelemetryByName("Velocity") both return this instance, while
        /// GetTelemetryByName("Speed") finds no key and throws.
        /// </summary>
        public static TelemetryId Velocity = new TelemetryId(1, "Speed", nameof(Velocity));
        public static TelemetryId VelocityNormalized = new TelemetryId(2, "SpeedNormalized", nameof(VelocityNormalized));
        public static TelemetryId SteerPosition = new TelemetryId(3, "SteerPos", nameof(SteerPosition));
        public static TelemetryId SteerSpeed = new TelemetryId(4, "SteerSpeed", nameof(SteerSpeed));
        /// <summary>
        /// The three pedal entries differ only in the digit of their headers. Header lookups must
        /// use "Pedal1Pos", "Pedal2Pos" or "Pedal3Pos" exactly, while name lookups use "GasPedal",
        /// "BrakePedal" or "ClutchPedal".
        /// </summary>
        public static TelemetryId GasPedal = new TelemetryId(5, "Pedal1Pos", nameof(GasPedal));
        public static TelemetryId BrakePedal = new TelemetryId(6, "Pedal2Pos", nameof(BrakePedal));
        public static TelemetryId ClutchPedal = new TelemetryId(7, "Pedal3Pos", nameof(ClutchPedal));
        public static TelemetryId GearShift = new TelemetryId(8, "GearShift", nameof(GearShift));
        /// <summary>
        /// The name key is the field name exactly as spelled, "GearInSecuencial", while the header
        /// key is "SequentialGear".
        /// </summary>
        public static TelemetryId GearInSecuencial = new TelemetryId(9, "SequentialGear", nameof(GearInSecuencial));
        public static TelemetryId ManualGear = new TelemetryId(10, "ManualGear", nameof(ManualGear));
        public static TelemetryId Indicators = new TelemetryId(11, "Indicators", nameof(Indicators));
        /// <summary>
        /// The "_T" suffix is part of the header key. So "Belt" finds nothing through
        /// GetTelemetryByHeader but finds this entry through GetTelemetryByName.
        /// </summary>
        public static TelemetryId Belt = new TelemetryId(12, "Belt_T", nameof(Belt));
        public static TelemetryId WarningLights = new TelemetryId(13, "WarningLights", nameof(WarningLights));
        public static TelemetryId PositionLights = new TelemetryId(14, "PositionLights", nameof(PositionLights));
        public static TelemetryId DipLights = new TelemetryId(15, "DipLights", nameof(DipLights));
        public static TelemetryId HighBeam = new TelemetryId(16, "HighBeam", nameof(HighBeam));
        public static TelemetryId FrontFogLights = new TelemetryId(17, "FrontFog", nameof(FrontFogLights));
        public static TelemetryId RearFogLights = new TelemetryId(18, "BackFog", nameof(RearFogLights));
        /// <summary>
        /// HandBrake and HandBrakeRaw (id 103) are separate entries with distinct keys, so a lookup
        /// of "HandBrake" always returns this one.
        /// </summary>
        public static TelemetryId HandBrake = new TelemetryId(19, "HandBrake", nameof(HandBrake));
        public static TelemetryId WindshieldWipers = new TelemetryId(20, "WindshieldWipers", nameof(WindshieldWipers));
        public static TelemetryId MotorStatus = new TelemetryId(21, "MotorStatus", nameof(MotorStatus));
        public static TelemetryId MotorRotation = new TelemetryId(22, "MotorRotation", nameof(MotorRotation));
        /// <summary>
        /// Keys are compared with the default case-sensitive string comparer. "RPM_NORM" reaches
        /// this entry, "RPM" reaches the separate RPM entry with id 91, and "rpm_norm" throws
        /// KeyNotFoundException.
        /// </summary>
        public static TelemetryId RpmNormalized = new TelemetryId(23, "RPM_NORM", nameof(RpmNormalized));
        /// <summary>
        /// This name is a literal rather than nameof, so the name key is "MotorWTemperature", not
        /// the field name "MotorWTem". The next line works the same way, with the name key
        /// "MotorOilTemperature".
        /// </summary>
        public static TelemetryId MotorWTem = new TelemetryId(24, "MotorWTem", "MotorWTemperature");
        public static TelemetryId MotorOilTem = new TelemetryId(25, "MotorOilTem", "MotorOilTemperature");
        public static TelemetryId EngineTorque = new TelemetryId(26, "TorqueCurrent", nameof(EngineTorque));
        public static TelemetryId Retarder = new TelemetryId(27, "RetarderLevel", nameof(Retarder));
        /// <summary>
        /// The header key is "CurFuelConsumption". The entries with ids 84 and 100 are separate,
        /// each with its own header and name keys.
        /// </summary>
        public static TelemetryId FuelConsumption = new TelemetryId(28, "CurFuelConsumption", nameof(FuelConsumption));
        public static TelemetryId AverageFuelConsumption = new TelemetryId(29, "AvgFuelConsumption", nameof(AverageFuelConsumption));
        public static TelemetryId SpeedLimit = new TelemetryId(30, "SpeedLimit", nameof(SpeedLimit));
        public static TelemetryId BrakeTrailer = new TelemetryId(31, "BrakeTrailer", nameof(BrakeTrailer));
        public static TelemetryId BusFrontDoor = new TelemetryId(32, "BusFrontDoor", nameof(BusFrontDoor));
        public static TelemetryId BusBackDoors = new TelemetryId(33, "BusBackDoors", nameof(BusBackDoors));
        public static TelemetryId TrailerDoor = new TelemetryId(34, "TrailerDoor", nameof(TrailerDoor));
        public static TelemetryId FifthWheel = new TelemetryId(35, "FifthWheel", nameof(FifthWheel));
        public static TelemetryId Range = new TelemetryId(36, "Range", nameof(Range));
        public static TelemetryId Emissions = new TelemetryId(37, "Emissions", nameof(Emissions));
        public static TelemetryId FuelRate = new TelemetryId(38, "FuelRate", nameof(FuelRate));
        /// <summary>
        /// Like Belt, the Abs, Asr and Esp entries carry the "_T" suffix only in their headers.
        /// Their name keys are "Abs", "Asr" and "Esp".
        /// </summary>
        public static TelemetryId Abs = new TelemetryId(39, "Abs_T", nameof(Abs));
        public static TelemetryId Asr = new TelemetryId(40, "Asr_T", nameof(Asr));
        public static TelemetryId Esp = new TelemetryId(41, "Esp_T", nameof(Esp));
        public static TelemetryId DifferentialLock = new TelemetryId(42, "DifferentialLock", nameof(DifferentialLock));
        public static TelemetryId FrontBrake = new TelemetryId(43, "FrontBrake", nameof(FrontBrake));
        public static TelemetryId RearBrake = new TelemetryId(44, "RearBrake", nameof(RearBrake));
        public static TelemetryId Kickstand = new TelemetryId(45, "Kickstand", nameof(Kickstand));
        public static TelemetryId Ignition = new TelemetryId(46, "Ignition", nameof(Ignition));
        public static TelemetryId SnowVolume = new TelemetryId(47, "SnowVolume", nameof(SnowVolume));
        public static TelemetryId AmountOfSalt = new TelemetryId(48, "AmountOfSalt", nameof(AmountOfSalt));
        public static TelemetryId ShovelHeight = new TelemetryId(49, "ShovelHeight", nameof(ShovelHeight));
        public static TelemetryId RotaryLight = new TelemetryId(50, "RotaryLight", nameof(RotaryLight));
        public static TelemetryId FloatingMode = new TelemetryId(51, "FloatingMode", nameof(FloatingMode));
        public static TelemetryId SaltSpread = new TelemetryId(52, "SaltSpread", nameof(SaltSpread));
        public static TelemetryId RightShovelAngle = new TelemetryId(53, "RightShovelAngle", nameof(RightShovelAngle));
        public static TelemetryId LeftShovelAngle = new TelemetryId(54, "LeftShovelAngle", nameof(LeftShovelAngle));
        public static TelemetryId Differential = new TelemetryId(55, "Differential", nameof(Differential));
        public static TelemetryId Rolling = new TelemetryId(56, "Rolling", nameof(Rolling));
        public static TelemetryId Pitching = new TelemetryId(57, "Pitching", nameof(Pitching));
        public static TelemetryId TwoH = new TelemetryId(58, "TwoH", nameof(TwoH));
        public static TelemetryId FourH = new TelemetryId(59, "FourH", nameof(FourH));
        public static TelemetryId FourL = new TelemetryId(60, "FourL", nameof(FourL));
        /// <summary>
        /// The header "BuckLock" is shorter than the name "BucketLocked", so header and name
        /// lookups need different strings.
        /// </summary>
        public static TelemetryId BucketLocked = new TelemetryId(61, "BuckLock", nameof(BucketLocked));
        public static TelemetryId RabbitTurtle = new TelemetryId(62, "RabTurt", nameof(RabbitTurtle));
        public static TelemetryId FrontWorkLights = new TelemetryId(63, "FWorkLights", nameof(FrontWorkLights));
        public static TelemetryId RearWorkLights = new TelemetryId(64, "RWorkLights", nameof(RearWorkLights));
        /// <summary>
        /// The name key is the literal "HandTrottle" and the header key is "HandThrott". Neither
        /// equals the field name, so GetTelemetryByName(nameof(HandThrottle)) throws
        /// KeyNotFoundException.
        /// </summary>
        public static TelemetryId HandThrottle = new TelemetryId(65, "HandThrott", "HandTrottle");
        public static TelemetryId Decelerator = new TelemetryId(66, "Decel", nameof(Decelerator));
        /// <summary>
        /// Header keys drop the Position suffix: "WLBoom" finds this entry by header, and
        /// "WLBoomPosition" finds it by name.
        /// </summary>
        public static TelemetryId WLBoomPosition = new TelemetryId(67, "WLBoom", nameof(WLBoomPosition));
        public static TelemetryId WLBucketPosition = new TelemetryId(68, "WLBucket", nameof(WLBucketPosition));
        public static TelemetryId SideShift = new TelemetryId(69, "SideShift", nameof(SideShift));
        public static TelemetryId LStabilizerRatio = new TelemetryId(70, "LStabilizer", nameof(LStabilizerRatio));
        public static TelemetryId RStabilizerRatio = new TelemetryId(71, "RStabilizer", nameof(RStabilizerRatio));
        public static TelemetryId BDZBoomPosition = new TelemetryId(72, "BDZBoom", nameof(BDZBoomPosition));
        public static TelemetryId BDZBucketPosition = new TelemetryId(73, "BDZBucket", nameof(BDZBucketPosition));
        public static TelemetryId AutomaticMode = new TelemetryId(74, "AutoMode", nameof(AutomaticMode));
        public static TelemetryId RipperLift = new TelemetryId(75, "RipperLift", nameof(RipperLift));
        public static TelemetryId RipperTilt = new TelemetryId(76, "RipperTilt", nameof(RipperTilt));
        public static TelemetryId BLBoomPosition = new TelemetryId(77, "BLBoom", nameof(BLBoomPosition));
        public static TelemetryId BLBucketPosition = new TelemetryId(78, "BLBucket", nameof(BLBucketPosition));
        public static TelemetryId BLStickPosition = new TelemetryId(79, "BLStick", nameof(BLStickPosition));
        public static TelemetryId BLSwingPosition = new TelemetryId(80, "BLSwing", nameof(BLSwingPosition));
        public static TelemetryId CurrentLoadingPercent = new TelemetryId(81, "LoadPercent", nameof(CurrentLoadingPercent));
        public static TelemetryId SandUnloaded = new TelemetryId(82, "SandUnload", nameof(SandUnloaded));
        public static TelemetryId BackhoeMode = new TelemetryId(83, "BackhoeMode", nameof(BackhoeMode));
        public static TelemetryId FuelConsumptionInKmPerLiter = new TelemetryId(84, "FuelConsumpInKmPerL", nameof(FuelConsumptionInKmPerLiter));
        public static TelemetryId AverageFuelConsumptionInKmPerLiter = new TelemetryId(85, "AvFuelConsumpInKmPerL", nameof(AverageFuelConsumptionInKmPerLiter));
        public static TelemetryId WindIntensity = new TelemetryId(86, "WindIntensity", nameof(WindIntensity));
        public static TelemetryId InclinometerGrade = new TelemetryId(87, "InclinometerGrade", nameof(InclinometerGrade));
        public static TelemetryId Adherence = new TelemetryId(88, "Adherence", nameof(Adherence));
        public static TelemetryId TrafficIntensity = new TelemetryId(89, "TrafficIntensity", nameof(TrafficIntensity));
        public static TelemetryId LoadLevel = new TelemetryId(90, "LoadLevel", nameof(LoadLevel));
        public static TelemetryId RPM = new TelemetryId(91, "RPM", nameof(RPM));
        public static TelemetryId EnginePower = new TelemetryId(92, "EnginePower", nameof(EnginePower));
        public static TelemetryId AutomaticGear = new TelemetryId(93, "AutomaticGear", nameof(AutomaticGear));
        public static TelemetryId ExtendedRamp = new TelemetryId(94, "ExtendedRamp", nameof(ExtendedRamp));
        /// <summary>
        /// The next four entries use literal names that differ from their field names: "Forklift",
        /// "Forktilt", "ForkSide" and "Inching". For these four the header and name strings are
        /// equal. That is allowed because headers and names live in separate dictionaries, so
        /// uniqueness is only required within each one.
        /// </summary>
        public static TelemetryId ForkLift = new TelemetryId(95, "Forklift", "Forklift");
        public static TelemetryId ForkTilt = new TelemetryId(96, "Forktilt", "Forktilt");
        public static TelemetryId ForkSideshift = new TelemetryId(97, "ForkSide", "ForkSide");
        public static TelemetryId InchingPedal = new TelemetryId(98, "Inching", "Inching");
        public static TelemetryId CargosMoved = new TelemetryId(99, "CargosMoved", nameof(CargosMoved));
        public static TelemetryId FuelConsumptionLiterHour = new TelemetryId(100, "FuelConsumptionLiterHour", nameof(FuelConsumptionLiterHour));
        public static TelemetryId TurtleMode = new TelemetryId(101, "TurtleMode", nameof(TurtleMode));
        public static TelemetryId MassLoaded = new TelemetryId(102, "MassLoaded", nameof(MassLoaded));
        public static TelemetryId HandBrakeRaw = new TelemetryId(103, "HandBrakeRaw", nameof(HandBrakeRaw));
        public static TelemetryId ForwardShift = new TelemetryId(104, "ForwardShift", nameof(ForwardShift));
        public static TelemetryId MotionWheelCurrentAngle = new TelemetryId(105, "MotionWheelCurrentAngle", nameof(MotionWheelCurrentAngle));
        public static TelemetryId CollisionAcceleration = new TelemetryId(106, "CollisionAcceleration", nameof(CollisionAcceleration));
        public static TelemetryId UserAcceleration = new TelemetryId(107, "UserAcceleration", nameof(UserAcceleration));
        public static TelemetryId WheelMode = new TelemetryId(108, "WheelMode", nameof(WheelMode));
        public static TelemetryId Deadman = new TelemetryId(109, "Deadman", nameof(Deadman));
        /// <summary>
        /// Like UserPosition, the header packs three labels joined by ';'. Only the full string
        /// "GX;GY;GZ" is a header key.
        /// </summary>
        public static TelemetryId LocalAcceleration = new TelemetryId(110, "GX;GY;GZ", nameof(LocalAcceleration));
        public static TelemetryId DistanceTraveled = new TelemetryId(111, "DistanceTraveled", nameof(DistanceTraveled));
        public static TelemetryId Horn = new TelemetryId(112, "Horn", nameof(Horn));
        public static TelemetryId RetarderTorque = new TelemetryId(113, "RetarderTorque", nameof(RetarderTorque));
        public static TelemetryId Offroad = new TelemetryId(114, "Offroad", nameof(Offroad));
        public static TelemetryId BrakeAssistantStatus = new TelemetryId(115, "BrakeAssistantStatus", nameof(BrakeAssistantStatus));
        public static TelemetryId BrakeAssistantMode = new TelemetryId(116, "BrakeAssistantMode", nameof(BrakeAssistantMode));
        public static TelemetryId EngineRunning = new TelemetryId(117, "EngineRunning", nameof(EngineRunning));
        public static TelemetryId IgnitionKey = new TelemetryId(118, "IgnitionKey", nameof(IgnitionKey));
        public static TelemetryId Odometer = new TelemetryId(119, "Odometer", nameof(Odometer));
        public static TelemetryId Autonomy = new TelemetryId(120, "Autonomy", nameof(Autonomy));
        public static TelemetryId AverageVelocity = new TelemetryId(121, "AverageVelocity", nameof(AverageVelocity));
        public static TelemetryId TimeTravelInSeconds = new TelemetryId(122, "TimeTravelInSeconds", nameof(TimeTravelInSeconds));
        public static TelemetryId SufficientSpeed = new TelemetryId(123, "SufficientSpeed", nameof(SufficientSpeed));
        public static TelemetryId SufficientMeanSpeed = new TelemetryId(124, "SufficientMeanSpeed", nameof(SufficientMeanSpeed));
        public static TelemetryId BrakePressure = new TelemetryId(125, "BrakePressure", nameof(BrakePressure));
        public static TelemetryId LightsFailure = new TelemetryId(126, "LightsFailure", nameof(LightsFailure));
        public static TelemetryId IsAutomatic = new TelemetryId(127, "IsAutomatic", nameof(IsAutomatic));
        public static TelemetryId TargetSpeedInKmH = new TelemetryId(128, "TargetSpeedInKmH", nameof(TargetSpeedInKmH));
        public static TelemetryId SpeedControlDeviceMode = new TelemetryId(129, "SpeedControlDeviceMode", nameof(SpeedControlDeviceMode));
        public static TelemetryId SpeedControlDeviceStatus = new TelemetryId(130, "SpeedControlDeviceStatus", nameof(SpeedControlDeviceStatus));
        public static TelemetryId IsTriyingMoveFasterThanSpeedLimit = new TelemetryId(131, "IsTriyingMoveFasterThanSpeedLimit", nameof(IsTriyingMoveFasterThanSpeedLimit));
        public static TelemetryId StatusRamp = new TelemetryId(132, "StatusRamp", nameof(StatusRamp));
        public static TelemetryId StopBrake = new TelemetryId(133, "StopBrake", nameof(StopBrake));
        public static TelemetryId StopRequestedByCommon = new TelemetryId(134, "StopRequestedByCommon", nameof(StopRequestedByCommon));
        public static TelemetryId StopRequestedByHandicapped = new TelemetryId(135, "StopRequestedByHandicapped", nameof(StopRequestedByHandicapped));
        public static TelemetryId TirePressureFailure = new TelemetryId(136, "TirePressureFailure", nameof(TirePressureFailure));
        public static TelemetryId StabilitySensor = new TelemetryId(137, "StabilitySensor", nameof(StabilitySensor));
        public static TelemetryId WiperStatus = new TelemetryId(138, "WiperStatus", nameof(WiperStatus));
        public static TelemetryId BreakdownId = new TelemetryId(139, "BreakdownId", nameof(BreakdownId));
        public static TelemetryId IsBrokenDown = new TelemetryId(140, "IsBrokenDown", nameof(IsBrokenDown));
        public static TelemetryId DoorCloseFailed = new TelemetryId(141, "DoorCloseFailed", nameof(DoorCloseFailed));
        public static TelemetryId IsRetractingFailed = new TelemetryId(142, "IsRetractingFailed", nameof(IsRetractingFailed));
        public static TelemetryId EngineTemperature = new TelemetryId(143, "EngineTemperature", nameof(EngineTemperature));
        public static TelemetryId FillRate = new TelemetryId(144, "FillRate", nameof(FillRate));
        public static TelemetryId BatteryFailure = new TelemetryId(145, "BatteryFailure", nameof(BatteryFailure));
        public static TelemetryId OilFailure = new TelemetryId(146, "OilFailure", nameof(OilFailure));
        public static TelemetryId FuelFailure = new TelemetryId(147, "FuelFailure", nameof(FuelFailure));
        public static TelemetryId LowCooling = new TelemetryId(148, "LowCooling", nameof(LowCooling));
        public static TelemetryId MotorPreheating = new TelemetryId(149, "MotorPreheating", nameof(MotorPreheating));
        public static TelemetryId BrokenWheel = new TelemetryId(150, "BrokenWheel", nameof(BrokenWheel));
        public static TelemetryId BrokenRearview = new TelemetryId(151, "BrokenRearview", nameof(BrokenRearview));
        public static TelemetryId MotorOilPressure = new TelemetryId(152, "MotorOilPressure", nameof(MotorOilPressure));
        public static TelemetryId OilLevel = new TelemetryId(153, "OilLevel", nameof(OilLevel));
        public static TelemetryId BatteryLevel = new TelemetryId(154, "BatteryLevel", nameof(BatteryLevel));
        public static TelemetryId IsManual = new TelemetryId(155, "IsManual", nameof(IsManual));
        public static TelemetryId IsPreselectedGear = new TelemetryId(156, "IsPreselectedGear", nameof(IsPreselectedGear));
        public static TelemetryId IsGearboxShifting = new TelemetryId(157, "IsGearboxShifting", nameof(IsGearboxShifting));
        public static TelemetryId IsTemporalMode = new TelemetryId(158, "IsTemporalMode", nameof(IsTemporalMode));
        public static TelemetryId EngineFailure = new TelemetryId(159, "EngineFailure", nameof(EngineFailure));
        public static TelemetryId Overheating = new TelemetryId(160, "Overheating", nameof(Overheating));
        public static TelemetryId NoFuel = new TelemetryId(161, "NoFuel", nameof(NoFuel));
        public static TelemetryId BrakeFailure = new TelemetryId(162, "BrakeFailure", nameof(BrakeFailure));
        public static TelemetryId SteeringBroken = new TelemetryId(163, "SteeringBroken", nameof(SteeringBroken));
        public static TelemetryId ClutchBroken = new TelemetryId(164, "ClutchBroken", nameof(ClutchBroken));
        public static TelemetryId Puncture = new TelemetryId(165, "Puncture", nameof(Puncture));
        public static TelemetryId SuspensionFailure = new TelemetryId(166, "SuspensionFailure", nameof(SuspensionFailure));
        public static TelemetryId WheelMisalignment = new TelemetryId(167, "WheelMisalignment", nameof(WheelMisalignment));
        /// <summary>
        /// This is the last entry, with id 168. A new entry needs an id, header and name that no
        /// other entry uses, or the static constructor throws. The next free id in sequence is 169.
        /// </summary>
        public static TelemetryId Transfer = new TelemetryId(168, "Transfer", nameof(Transfer));

        /// <summary>
        /// These properties expose the readonly fields set in the constructor. An entry's keys
        /// therefore cannot change after it is registered, which keeps the dictionary lookups
        /// consistent.
        /// </summary>
        public int Id { get { return id; } }
        public string Header { get { return header; } }
        public string Name { get { return name; } }
        private readonly int id;
        private readonly string header;
        private readonly string name;

        /// <summary>
        /// The tables are static field initializers declared after the public entries. C# runs all
        /// static field initializers in textual order before the static constructor body, so the
        /// tables exist by the time the static constructor fills them. They are still null,
        /// however, while the entries above are being constructed.
        /// </summary>
        private static Dictionary<int, TelemetryId> indexToTelemetryId = new Dictionary<int, TelemetryId>();
        private static Dictionary<string, TelemetryId> headerToTelemetryId = new Dictionary<string, TelemetryId>();
        /// <summary>
        /// Public so callers can enumerate every registered entry by name. It is filled once, by
        /// the static constructor, with one pair per entry.
        /// </summary>
        public static Dictionary<string, TelemetryId> NameToTelemetryId { get; private set; } = new Dictionary<string, TelemetryId>();

        /// <summary>
        /// Registration happens here rather than in the instance constructor, because the instances
        /// are created before the dictionary initializers run. Each entry returned by
        /// ReflectionUtils is added to all three tables. A duplicate key stops the loop with an
        /// ArgumentException, which surfaces as TypeInitializationException.
        /// </summary>
        static TelemetryId()
        {
            foreach (var data in ReflectionUtils.GetAllPublicStaticFieldsInType<TelemetryId>())
            {
                indexToTelemetryId.Add(data.Id, data);
                headerToTelemetryId.Add(data.Header, data);
                NameToTelemetryId.Add(data.Name, data);
            }
        }

        /// <summary>
        /// The constructor is private, so the static fields above are the only instances the shown
        /// code creates.
        /// </summary>
        private TelemetryId(int id, string header, string name)
        {
            this.id = id;
            this.header = header;
            this.name = name;
        }

        /// <summary>
        /// Uses the dictionary indexer directly, so an id outside the registered 0 to 168 throws
        /// KeyNotFoundException instead of returning null. Example: GetTelemetryById(5) returns
        /// GasPedal.
        /// </summary>
        public static TelemetryId GetTelemetryById(int id)
        {
            return indexToTelemetryId[id];
        }

        /// <summary>
        /// Requires an exact, case-sensitive match on the header string, and an unknown header
        /// throws KeyNotFoundException. Example: "Pedal2Pos" returns BrakePedal.
        /// </summary>
        public static TelemetryId GetTelemetryByHeader(string header)
        {
            return headerToTelemetryId[header];
        }

        /// <summary>
        /// The argument is matched against names, not headers, whatever the parameter is called.
        /// GetTelemetryByName("BrakePedal") returns the entry whose header is "Pedal2Pos", and an
        /// unknown name throws KeyNotFoundException.
        /// </summary>
        public static TelemetryId GetTelemetryByName(string header)
        {
            return NameToTelemetryId[header];
        }
    }
}
