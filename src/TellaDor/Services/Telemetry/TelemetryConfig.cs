/*
 * Builds a shared static table that maps each TelemetryId's integer Id to a TelemetryData object,
 * which is tied to an IDataBusService key, a name string and a value type, and hands out filtered
 * views of that table. GetConfig first rebuilds the whole table through LoadDefaultConfiguration.
 * It then returns two deferred queries over it: one limited to the filter's ids (or the full set
 * when there is no filter) and one limited to the babel ids. GetDataForId indexes the same table,
 * so it works only after GetConfig has run at least once. Each GetConfig call clears and replaces
 * the table, so results from an earlier call must be consumed before the next call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// Has no instance state: everything goes through static members and the one static table, so
	/// all callers in the process share a single configuration.
	/// </summary>
	public class TelemetryConfig
	{

		/// <summary>
		/// Keyed by TelemetryId.Id. It is null until the first GetConfig call and is replaced as a
		/// whole on each later call; GetDataForId reads whichever table is current.
		/// </summary>
		private static Dictionary<int, TelemetryData> DefaultConfiguration = null;
		/// <summary>
		/// Rebuilds the table against the given bus service, then fills both out parameters with
		/// deferred LINQ queries. Nothing is selected until a caller enumerates them. The
		/// collections they walk belong to the table built by this call, so enumerate them before
		/// the next GetConfig clears that table; after the clear they yield no items.
		/// </summary>
		public static void GetConfig(IDataBusService busService, TelemetryFilter filter, TelemetryToBabel babelids, out IEnumerable<TelemetryData> telemetryData, out IEnumerable<TelemetryData> babelTelemetryData)
		{
			// Must run first, because both queries below read the static field, and on the very
			// first call that field is null until this returns.
			LoadDefaultConfiguration(busService);					


			// With a filter, only ids that are both in the table and in filter.idsToAdd survive,
			// and idsToAdd must not be null. Unknown ids are dropped without error, and repeats
			// collapse, because Intersect yields distinct keys in the table's key order. For
			// example, idsToAdd of {7, 7, 4000}, where only 7 is configured, gives one entry: the
			// data for 7. Without a filter, the whole value collection is returned.
			telemetryData = ObjectUtil.IsNotNull(filter) ? DefaultConfiguration.Keys.Intersect(filter.idsToAdd).Select(id => DefaultConfiguration[id]) : DefaultConfiguration.Values;

			// Unlike the filter, this has no null fallback: babelids and its idsToSend must not be
			// null. An empty idsToSend gives an empty sequence rather than every entry. The same
			// distinct intersection in table order applies.
			babelTelemetryData = DefaultConfiguration.Keys.Intersect(babelids.idsToSend).Select(id => DefaultConfiguration[id]);			
		}

		/// <summary>
		/// Looks up one entry in the table built by the latest GetConfig. The instance returned is
		/// the one that call created, and the next rebuild replaces it instead of updating it.
		/// </summary>
		public static TelemetryData GetDataForId(TelemetryId id)
		{
			// Throws NullReferenceException if GetConfig has never run, and KeyNotFoundException
			// if the id has no entry in the table.
			return DefaultConfiguration[id.Id];
		}

		/// <summary>
		/// Creates a new TelemetryData, or subclass, for each id and passes busService to each
		/// constructor, so all entries use the bus given to the latest GetConfig.
		/// </summary>
		private static void LoadDefaultConfiguration(IDataBusService busService)
		{
			// The old dictionary is cleared, not only dropped, which empties the Keys and Values
			// views that earlier GetConfig results still hold.
			if (ObjectUtil.IsNotNull(DefaultConfiguration))
			{
				DefaultConfiguration.Clear();
				DefaultConfiguration = null;
			}
						

			// The field points at this dictionary before any entry is added. Every entry goes in
			// with Add, so two TelemetryId members with the same Id value throw ArgumentException
			// and stop the rebuild, leaving a partly filled table in the static field.
			DefaultConfiguration = new Dictionary<int, TelemetryData>();

			// Each entry pairs a TelemetryId with a DataBusKey, a name string and a declared value
			// type. Here the name is three semicolon-separated names, one for each of the three
			// components of the Vector3 it is declared with; the LocalAcceleration entry further
			// down follows the same pattern.
			DefaultConfiguration.Add(TelemetryId.UserPosition.Id, new TelemetryData(busService, DataBusKey.UserPosition, "PosX;PosY;PosZ", typeof(Vector3)));
			DefaultConfiguration.Add(TelemetryId.Velocity.Id, new TelemetryData(busService, DataBusKey.Velocity, "Speed", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.VelocityNormalized.Id, new TelemetryData(busService, DataBusKey.VelocityNormalized, "SpeedNormalized", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.SteerPosition.Id, new TelemetryData(busService, DataBusKey.SteerPosition, "SteerPos", typeof(float)));
			// SteerSpeed reads the same SteerPosition bus key as the entry above, but it is a
			// DeltaTelemetryData and takes no value type. The two ids stay independent entries
			// under different names.
			DefaultConfiguration.Add(TelemetryId.SteerSpeed.Id, new DeltaTelemetryData(busService, DataBusKey.SteerPosition, "SteerSpeed"));
			DefaultConfiguration.Add(TelemetryId.GasPedal.Id, new TelemetryData(busService, DataBusKey.GasPedal, "Pedal1Pos", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BrakePedal.Id, new TelemetryData(busService, DataBusKey.BrakePedal, "Pedal2Pos", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.ClutchPedal.Id, new TelemetryData(busService, DataBusKey.ClutchPedal, "Pedal3Pos", typeof(float)));
			// GearShift and the ManualGear entry further down both read DataBusKey.Gear. Bus keys
			// need not be unique here; only the TelemetryId values must be.
			DefaultConfiguration.Add(TelemetryId.GearShift.Id, new TelemetryData(busService, DataBusKey.Gear, "GearShift", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.Belt.Id, new TelemetryData(busService, DataBusKey.Belt, "Belt_T", typeof(bool)));
			// A MultipleTelemetryData reads several bus keys for one id, here the left and then
			// the right blinker key. Where single-key entries take a value type, it takes two
			// MultipleTelemetryData method groups. Indicators, Asr and Esp all use
			// EvaluatePositionString, but Indicators uses a different value method from the other
			// two.
			DefaultConfiguration.Add(TelemetryId.Indicators.Id, new MultipleTelemetryData(busService, new[] { DataBusKey.LeftBlinkerLights, DataBusKey.RightBlinkerLights }, "Indicators", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPosition));
			DefaultConfiguration.Add(TelemetryId.WarningLights.Id, new TelemetryData(busService, DataBusKey.WarningLights, "WarningLights", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.PositionLights.Id, new TelemetryData(busService, DataBusKey.PositionLights, "PositionLights", typeof(bool)));
			// The name strings do not always echo the bus key: DipLights reads BeamLights, and
			// HighBeam reads FullBeamLights.
			DefaultConfiguration.Add(TelemetryId.DipLights.Id, new TelemetryData(busService, DataBusKey.BeamLights, "DipLights", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.HighBeam.Id, new TelemetryData(busService, DataBusKey.FullBeamLights, "HighBeam", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.HandBrake.Id, new TelemetryData(busService, DataBusKey.HandBrake, "HandBrake", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.WindshieldWipers.Id, new TelemetryData(busService, DataBusKey.Wipers, "WindshieldWipers", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.MotorStatus.Id, new TelemetryData(busService, DataBusKey.MotorStatus, "MotorStatus", typeof(bool)));
			// MotorRotation and the later RPM entry read the same DataBusKey.RPM under two names
			// and two ids.
			DefaultConfiguration.Add(TelemetryId.MotorRotation.Id, new TelemetryData(busService, DataBusKey.RPM, "MotorRotation", typeof(float)));
			// RpmNormalized reads its own bus key; nothing here derives it from the RPM value.
			DefaultConfiguration.Add(TelemetryId.RpmNormalized.Id, new TelemetryData(busService, DataBusKey.RpmNormalized, "RPM_NORM", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.MotorWTem.Id, new TelemetryData(busService, DataBusKey.MotorWTem, "MotorWTem", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.MotorOilTem.Id, new TelemetryData(busService, DataBusKey.MotorOilTem, "MotorOilTem", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.EngineTorque.Id, new TelemetryData(busService, DataBusKey.EngineTorque, "TorqueCurrent", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Retarder.Id, new TelemetryData(busService, DataBusKey.Retarder, "RetarderLevel", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.FuelConsumption.Id, new TelemetryData(busService, DataBusKey.FuelConsumption, "CurFuelConsumption", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.AverageFuelConsumption.Id, new TelemetryData(busService, DataBusKey.AverageFuelConsumption, "AvgFuelConsumption", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BrakeTrailer.Id, new TelemetryData(busService, DataBusKey.IsTrailerBrake, "BrakeTrailer", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BusFrontDoor.Id, new TelemetryData(busService, DataBusKey.BusFrontDoor, "BusFrontDoor", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BusBackDoors.Id, new TelemetryData(busService, DataBusKey.BusBackDoors, "BusBackDoors", typeof(bool)));
			// TrailerDoor reads DataBusKey.BreakDoor.
			DefaultConfiguration.Add(TelemetryId.TrailerDoor.Id, new TelemetryData(busService, DataBusKey.BreakDoor, "TrailerDoor", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FifthWheel.Id, new TelemetryData(busService, DataBusKey.FifthWheel, "FifthWheel", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FrontFogLights.Id, new TelemetryData(busService, DataBusKey.FrontFogLights, "FrontFog", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.RearFogLights.Id, new TelemetryData(busService, DataBusKey.RearFogLights, "BackFog", typeof(bool)));

			DefaultConfiguration.Add(TelemetryId.GearInSecuencial.Id, new TelemetryData(busService, DataBusKey.GearInSecuencial, "SequentialGear", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.ManualGear.Id, new TelemetryData(busService, DataBusKey.Gear, "ManualGear", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.Range.Id, new TelemetryData(busService, DataBusKey.Range, "Range", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Emissions.Id, new TelemetryData(busService, DataBusKey.Emissions, "Emissions", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.FuelRate.Id, new TelemetryData(busService, DataBusKey.FuelRate, "FuelRate", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Abs.Id, new TelemetryData(busService, DataBusKey.Abs, "Abs_T", typeof(bool)));
			// Asr pairs its base key with its Engaged key and uses the Priority variant of the
			// incremental method. The Esp entry below is built the same way with its own pair of
			// keys.
			DefaultConfiguration.Add(TelemetryId.Asr.Id, new MultipleTelemetryData(busService, new[] { DataBusKey.Asr, DataBusKey.AsrEngaged }, "Asr_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
			DefaultConfiguration.Add(TelemetryId.Esp.Id, new MultipleTelemetryData(busService, new[] { DataBusKey.Esp, DataBusKey.EspEngaged }, "Esp_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
			DefaultConfiguration.Add(TelemetryId.DifferentialLock.Id, new TelemetryData(busService, DataBusKey.DifferentialLock, "DifferentialLock", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FrontBrake.Id, new TelemetryData(busService, DataBusKey.FrontBrake, "FrontBrake", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RearBrake.Id, new TelemetryData(busService, DataBusKey.RearBrake, "RearBrake", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Kickstand.Id, new TelemetryData(busService, DataBusKey.KickStand, "Kickstand", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.SnowVolume.Id, new TelemetryData(busService, DataBusKey.SnowVolume, "SnowVolume", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RightShovelAngle.Id, new TelemetryData(busService, DataBusKey.RightShovelAngle, "RightShovelAngle", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.LeftShovelAngle.Id, new TelemetryData(busService, DataBusKey.LeftShovelAngle, "LeftShovelAngle", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.ShovelHeight.Id, new TelemetryData(busService, DataBusKey.ShovelHeight, "ShovelHeight", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.AmountOfSalt.Id, new TelemetryData(busService, DataBusKey.AmountOfSalt, "AmountOfSalt", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RotaryLight.Id, new TelemetryData(busService, DataBusKey.RotaryLight, "RotaryLight", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FloatingMode.Id, new TelemetryData(busService, DataBusKey.FloatingMode, "FloatingMode", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.SaltSpread.Id, new TelemetryData(busService, DataBusKey.SaltSpread, "SaltSpread", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.Rolling.Id, new TelemetryData(busService, DataBusKey.Rolling, "Rolling", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Pitching.Id, new TelemetryData(busService, DataBusKey.Pitching, "Pitching", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.TwoH.Id, new TelemetryData(busService, DataBusKey.TwoH, "TwoH", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FourH.Id, new TelemetryData(busService, DataBusKey.FourH, "FourH", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FourL.Id, new TelemetryData(busService, DataBusKey.FourL, "FourL", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.ForkLift.Id, new TelemetryData(busService, DataBusKey.Lift, "Forklift", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.ForkTilt.Id, new TelemetryData(busService, DataBusKey.Tilt, "Forktilt", typeof(float)));
			// ForkSideshift reads DataBusKey.SideShift, while TelemetryId.SideShift further down
			// reads DataBusKey.BHLSideshift. Id names and key names do not line up for either
			// entry, so check the key rather than the id name when tracing a value.
			DefaultConfiguration.Add(TelemetryId.ForkSideshift.Id, new TelemetryData(busService, DataBusKey.SideShift, "ForkSide", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.ForwardShift.Id, new TelemetryData(busService, DataBusKey.ForwardShift, "ForwardShift", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.FuelConsumptionInKmPerLiter.Id, new TelemetryData(busService, DataBusKey.FuelConsumptionInKmPerLiter, "FuelConsumpInKmPerL", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.AverageFuelConsumptionInKmPerLiter.Id, new TelemetryData(busService, DataBusKey.AverageFuelConsumptionInKmPerLiter, "AvFuelConsumpInKmPerL", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.WindIntensity.Id, new TelemetryData(busService, DataBusKey.WindIntensity, "WindIntensity", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.InclinometerGrade.Id, new TelemetryData(busService, DataBusKey.InclinometerGrade, "InclinometerGrade", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Offroad.Id, new TelemetryData(busService, DataBusKey.Offroad, "Offroad", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.Adherence.Id, new TelemetryData(busService, DataBusKey.Adherence, "Adherence", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.TrafficIntensity.Id, new TelemetryData(busService, DataBusKey.TrafficIntensity, "TrafficIntensity", typeof(float)));
			// LoadLevel and the later CurrentLoadingPercent entry both read
			// DataBusKey.CargoFillRate, under the names LoadLevel and LoadPercent.
			DefaultConfiguration.Add(TelemetryId.LoadLevel.Id, new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadLevel", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BucketLocked.Id, new TelemetryData(busService, DataBusKey.LockedBucket, "BuckLock", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.RabbitTurtle.Id, new TelemetryData(busService, DataBusKey.RabbitMode, "RabTurt", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FrontWorkLights.Id, new TelemetryData(busService, DataBusKey.FrontWorkLights, "FWorkLights", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.RearWorkLights.Id, new TelemetryData(busService, DataBusKey.BackWorkLights, "RWorkLights", typeof(bool)));
			// HandThrottle combines IdleControl and HandAccelerator and passes
			// EvaluateSimpleFloatToString and EvaluatAsHigherValue. It is the only multi-key entry
			// here that does not use EvaluatePositionString.
			DefaultConfiguration.Add(TelemetryId.HandThrottle.Id, new MultipleTelemetryData(busService, new[] { DataBusKey.IdleControl, DataBusKey.HandAccelerator }, "HandThrott", MultipleTelemetryData.EvaluateSimpleFloatToString, MultipleTelemetryData.EvaluatAsHigherValue));
			DefaultConfiguration.Add(TelemetryId.Decelerator.Id, new TelemetryData(busService, DataBusKey.Decelerator, "Decel", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.SideShift.Id, new TelemetryData(busService, DataBusKey.BHLSideshift, "SideShift", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.LStabilizerRatio.Id, new TelemetryData(busService, DataBusKey.LeftStabilizerRatio, "LStabilizer", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RStabilizerRatio.Id, new TelemetryData(busService, DataBusKey.RightStabilizerRatio, "RStabilizer", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RipperLift.Id, new TelemetryData(busService, DataBusKey.RipperLift, "RipperLift", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RipperTilt.Id, new TelemetryData(busService, DataBusKey.RipperTilt, "RipperTilt", typeof(float)));
			// AutomaticMode and the later AutomaticGear entry both read DataBusKey.AutomaticGear
			// as int, named AutoMode and AutomaticGear.
			DefaultConfiguration.Add(TelemetryId.AutomaticMode.Id, new TelemetryData(busService, DataBusKey.AutomaticGear, "AutoMode", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.BLSwingPosition.Id, new TelemetryData(busService, DataBusKey.Swing, "BLSwing", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BLStickPosition.Id, new TelemetryData(busService, DataBusKey.Stick, "BLStick", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BLBoomPosition.Id, new TelemetryData(busService, DataBusKey.ExcavatorBoom, "BLBoom", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BLBucketPosition.Id, new TelemetryData(busService, DataBusKey.ExcavatorBucket, "BLBucket", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.WLBoomPosition.Id, new TelemetryData(busService, DataBusKey.WheelLoaderBoom, "WLBoom", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.WLBucketPosition.Id, new TelemetryData(busService, DataBusKey.WheelLoaderBucket, "WLBucket", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BDZBoomPosition.Id, new TelemetryData(busService, DataBusKey.BladeBoom, "BDZBoom", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BDZBucketPosition.Id, new TelemetryData(busService, DataBusKey.BladeBucket, "BDZBucket", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.CurrentLoadingPercent.Id, new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadPercent", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.SandUnloaded.Id, new TelemetryData(busService, DataBusKey.SandUnloadedOnGround, "SandUnload", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.BackhoeMode.Id, new TelemetryData(busService, DataBusKey.BackhoeMode, "BackhoeMode", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.RPM.Id, new TelemetryData(busService, DataBusKey.RPM, "RPM", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.EnginePower.Id, new TelemetryData(busService, DataBusKey.EnginePower, "EnginePower", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.EngineRunning.Id, new TelemetryData(busService, DataBusKey.EngineRunning, "EngineRunning", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IgnitionKey.Id, new TelemetryData(busService, DataBusKey.IgnitionKey, "IgnitionKey", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.ExtendedRamp.Id, new TelemetryData(busService, DataBusKey.ExtendedRamp, "ExtendedRamp", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.InchingPedal.Id, new TelemetryData(busService, DataBusKey.InchingPedal, "Inching", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.CargosMoved.Id, new TelemetryData(busService, DataBusKey.CargosMoved, "CargosMoved", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.FuelConsumptionLiterHour.Id, new TelemetryData(busService, DataBusKey.FuelConsumptionLiterHour, "FuelConsumptionLiterHour", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.TurtleMode.Id, new TelemetryData(busService, DataBusKey.TurtleMode, "TurtleMode", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.AutomaticGear.Id, new TelemetryData(busService, DataBusKey.AutomaticGear, "AutomaticGear", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.MassLoaded.Id, new TelemetryData(busService, DataBusKey.MassLoaded, "MassLoaded", typeof(float)));

			// HandBrakeRaw reads its own key as float, separate from the bool HandBrake entry
			// above.
			DefaultConfiguration.Add(TelemetryId.HandBrakeRaw.Id, new TelemetryData(busService, DataBusKey.HandBrakeRaw, "HandBrakeRaw", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.MotionWheelCurrentAngle.Id, new TelemetryData(busService, DataBusKey.MotionWheelCurrentAngle, "MotionWheelCurrentAngle", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.UserAcceleration.Id, new TelemetryData(busService, DataBusKey.UserAcceleration, "UserAcceleration", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.CollisionAcceleration.Id, new TelemetryData(busService, DataBusKey.CollisionAcceleration, "CollisionAcceleration", typeof(float)));
			// WheelMode reads DataBusKey.FLWheelMode as int.
			DefaultConfiguration.Add(TelemetryId.WheelMode.Id, new TelemetryData(busService, DataBusKey.FLWheelMode, "WheelMode", typeof(int)));

			DefaultConfiguration.Add(TelemetryId.Deadman.Id, new TelemetryData(busService, DataBusKey.DeadmanPedal, "Deadman", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.LocalAcceleration.Id, new TelemetryData(busService, DataBusKey.LocalAcceleration, "GX;GY;GZ", typeof(Vector3)));
			DefaultConfiguration.Add(TelemetryId.DistanceTraveled.Id, new TelemetryData(busService, DataBusKey.DistanceTraveled, "DistanceTraveled", typeof(float)));
			// Horn is declared float, not bool.
			DefaultConfiguration.Add(TelemetryId.Horn.Id, new TelemetryData(busService, DataBusKey.Horn, "Horn", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.RetarderTorque.Id, new TelemetryData(busService, DataBusKey.RetarderTorque, "RetarderTorque", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.BrakeAssistantStatus.Id, new TelemetryData(busService, DataBusKey.BrakeAssistantStatus, "BrakeAssistantStatus", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.BrakeAssistantMode.Id, new TelemetryData(busService, DataBusKey.BrakeAssistantMode, "BrakeAssistantMode", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.Odometer.Id, new TelemetryData(busService, DataBusKey.Odometer, "Odometer", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.Autonomy.Id, new TelemetryData(busService, DataBusKey.Autonomy, "Autonomy", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.AverageVelocity.Id, new TelemetryData(busService, DataBusKey.AverageVelocity, "AverageVelocity", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.TimeTravelInSeconds.Id, new TelemetryData(busService, DataBusKey.TimeTravelInSeconds, "TimeTravelInSeconds", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.SufficientSpeed.Id, new TelemetryData(busService, DataBusKey.SufficientSpeed, "SufficientSpeed", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.SufficientMeanSpeed.Id, new TelemetryData(busService, DataBusKey.SufficientMeanSpeed, "SufficientMeanSpeed", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BrakePressure.Id, new TelemetryData(busService, DataBusKey.BrakePressure, "BrakePressure", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.LightsFailure.Id, new TelemetryData(busService, DataBusKey.LightsFailure, "LightsFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IsAutomatic.Id, new TelemetryData(busService, DataBusKey.IsAutomatic, "IsAutomatic", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.TargetSpeedInKmH.Id, new TelemetryData(busService, DataBusKey.TargetSpeedInKmH, "TargetSpeedInKmH", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.SpeedControlDeviceMode.Id, new TelemetryData(busService, DataBusKey.SpeedControlDeviceMode, "SpeedControlDeviceMode", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.SpeedControlDeviceStatus.Id, new TelemetryData(busService, DataBusKey.SpeedControlDeviceStatus, "SpeedControlDeviceStatus", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.IsTriyingMoveFasterThanSpeedLimit.Id, new TelemetryData(busService, DataBusKey.IsTriyingMoveFasterThanSpeedLimit, "IsTriyingMoveFasterThanSpeedLimit", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.StatusRamp.Id, new TelemetryData(busService, DataBusKey.StatusRamp, "StatusRamp", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.StopBrake.Id, new TelemetryData(busService, DataBusKey.StopBrake, "StopBrake", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.StopRequestedByCommon.Id, new TelemetryData(busService, DataBusKey.StopRequestedByCommon, "StopRequestedByCommon", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.StopRequestedByHandicapped.Id, new TelemetryData(busService, DataBusKey.StopRequestedByHandicapped, "StopRequestedByHandicapped", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.TirePressureFailure.Id, new TelemetryData(busService, DataBusKey.TirePressureFailure, "TirePressureFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.StabilitySensor.Id, new TelemetryData(busService, DataBusKey.StabilitySensor, "StabilitySensor", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.WiperStatus.Id, new TelemetryData(busService, DataBusKey.WiperStatus, "WiperStatus", typeof(int)));
			// BreakdownId is an int entry next to the bool IsBrokenDown entry below, and each
			// reads its own key.
			DefaultConfiguration.Add(TelemetryId.BreakdownId.Id, new TelemetryData(busService, DataBusKey.BreakdownId, "BreakdownId", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.IsBrokenDown.Id, new TelemetryData(busService, DataBusKey.IsBrokenDown, "IsBrokenDown", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.DoorCloseFailed.Id, new TelemetryData(busService, DataBusKey.DoorCloseFailed, "DoorCloseFailed", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IsRetractingFailed.Id, new TelemetryData(busService, DataBusKey.IsRetractingFailed, "IsRetractingFailed", typeof(bool)));
			// EngineTemperature reads its own key, separate from the MotorWTem and MotorOilTem
			// entries.
			DefaultConfiguration.Add(TelemetryId.EngineTemperature.Id, new TelemetryData(busService, DataBusKey.EngineTemperature, "EngineTemperature", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.FillRate.Id, new TelemetryData(busService, DataBusKey.FillRate, "FillRate", typeof(float)));
			DefaultConfiguration.Add(TelemetryId.IsManual.Id, new TelemetryData(busService, DataBusKey.IsManual, "IsManual", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IsPreselectedGear.Id, new TelemetryData(busService, DataBusKey.IsPreselectedGear, "IsPreselectedGear", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IsGearboxShifting.Id, new TelemetryData(busService, DataBusKey.IsGearboxShifting, "IsGearboxShifting", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.IsTemporalMode.Id, new TelemetryData(busService, DataBusKey.IsTemporalMode, "IsTemporalMode", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BatteryFailure.Id, new TelemetryData(busService, DataBusKey.BatteryFailure, "BatteryFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.OilFailure.Id, new TelemetryData(busService, DataBusKey.OilFailure, "OilFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.FuelFailure.Id, new TelemetryData(busService, DataBusKey.FuelFailure, "FuelFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.LowCooling.Id, new TelemetryData(busService, DataBusKey.LowCooling, "LowCooling", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.MotorPreheating.Id, new TelemetryData(busService, DataBusKey.MotorPreheating, "MotorPreheating", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BrokenWheel.Id, new TelemetryData(busService, DataBusKey.BrokenWheel, "BrokenWheel", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BrokenRearview.Id, new TelemetryData(busService, DataBusKey.BrokenRearview, "BrokenRearview", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.MotorOilPressure.Id, new TelemetryData(busService, DataBusKey.MotorOilPressure, "MotorOilPressure", typeof(float)));
			// OilLevel and BatteryLevel are declared int, while MotorOilPressure above is float.
			DefaultConfiguration.Add(TelemetryId.OilLevel.Id, new TelemetryData(busService, DataBusKey.OilLevel, "OilLevel", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.BatteryLevel.Id, new TelemetryData(busService, DataBusKey.BatteryLevel, "BatteryLevel", typeof(int)));
			DefaultConfiguration.Add(TelemetryId.EngineFailure.Id, new TelemetryData(busService, DataBusKey.EngineFailure, "EngineFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.Overheating.Id, new TelemetryData(busService, DataBusKey.Overheating, "Overheating", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.NoFuel.Id, new TelemetryData(busService, DataBusKey.NoFuel, "NoFuel", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.BrakeFailure.Id, new TelemetryData(busService, DataBusKey.BrakeFailure, "BrakeFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.SteeringBroken.Id, new TelemetryData(busService, DataBusKey.SteeringBroken, "SteeringBroken", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.ClutchBroken.Id, new TelemetryData(busService, DataBusKey.ClutchBroken, "ClutchBroken", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.Puncture.Id, new TelemetryData(busService, DataBusKey.Puncture, "Puncture", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.SuspensionFailure.Id, new TelemetryData(busService, DataBusKey.SuspensionFailure, "SuspensionFailure", typeof(bool)));
			DefaultConfiguration.Add(TelemetryId.WheelMisalignment.Id, new TelemetryData(busService, DataBusKey.WheelMisalignment, "WheelMisalignment", typeof(bool)));
			// Transfer is the final entry. A new id needs its own Add in this method before
			// GetConfig or GetDataForId can return it, because both see only what this method
			// inserts.
			DefaultConfiguration.Add(TelemetryId.Transfer.Id, new TelemetryData(busService, DataBusKey.Transfer, "Transfer", typeof(int)));


		}
	}
}
