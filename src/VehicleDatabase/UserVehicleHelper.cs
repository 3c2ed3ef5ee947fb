/*
 * Pairs one UserVehicle record with the UserData that holds the variable definitions, and reads
 * the record's values whenever asked. Each setting property finds a definition by name, checks
 * that the record has a value for it and reads that value, so every access repeats the lookup. A
 * missing definition or value gives null or false. The constructor also builds a
 * MotorVehicleHelper from the same UserData, which reads through the shared ReadObject. The HUD
 * flag methods go through HudConfigurationParameters on every call.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using VehicleDatabase.DataModel;

namespace VehicleDatabase
{
    /// <summary>
    /// Static info of a user vehicle of the vehicle database: its menu key, its motor vehicle and the
    /// settings assets and flags that its variables hold (each variable is read by its definition name).
    /// </summary>
    public class UserVehicleHelper
    {
        /// <summary>
        /// userData supplies the variable definitions and the motor vehicle list; userVehicle is
        /// the record whose values are read.
        /// </summary>
        private readonly UserData userData;
        private readonly UserVehicle userVehicle;

        public UserVehicleHelper(UserVehicle userVehicle, UserData userData)
        {
            this.userData = userData;
            this.userVehicle = userVehicle;
            // The motor vehicle is looked up once, here, so later changes to the record's
            // motorVehicleId do not reach this helper.
            MotorVehicle = new MotorVehicleHelper(userData, userData.motorVehicles.GetById(userVehicle.motorVehicleId));
        }

        public int Id
        {
            get { return userVehicle.id; }
        }

        public string MenuKey
        {
            get { return userVehicle.key; }
        }

        public MotorVehicleHelper MotorVehicle { get; private set; }

        /// <summary>
        /// Database ids of its trailers, from the one hitched to the motor vehicle to the last one.
        /// </summary>
        public IEnumerable<int> TrailerIds
        {
            // Returns the record's trailersId as it is; this getter makes no copy.
            get { return userVehicle.trailersId; }
        }

        public HUDVehicleData HudData
        {
            // Each get repeats the definition lookup and the value read, so a caller that uses the
            // result often can keep it in a local.
            get { return ReadObject<HUDVehicleData>(userData, userVehicle, "HudData"); }
        }

        public HUDConfigurationParametersData HudConfigurationParameters
        {
            get { return ReadObject<HUDConfigurationParametersData>(userData, userVehicle, "HudConfigurationParameters"); }
        }

        public CustomServicesDefinition CustomServiceImpl
        {
            get { return ReadObject<CustomServicesDefinition>(userData, userVehicle, "CustomServiceImpl"); }
        }

        public TelemetryFilter TelemetryFilter
        {
            get { return ReadObject<TelemetryFilter>(userData, userVehicle, "TelemetryFilter"); }
        }

        public TelemetryToBabel TelemetryToBabel
        {
            get { return ReadObject<TelemetryToBabel>(userData, userVehicle, "TelemetryToBabel"); }
        }

        public VehicleAllowedLanes VehicleAllowedLanes
        {
            get { return ReadObject<VehicleAllowedLanes>(userData, userVehicle, "VehicleAllowedLanes"); }
        }

        /// <summary>
        /// Paths of the passengers inside the bus: the common one and the one of the handicapped passengers.
        /// </summary>
        public PathFinding.GraphAsset CommonGraph
        {
            // Both graphs are plain object variables, so a vehicle with no value for one gets null
            // for it.
            get { return ReadObject<PathFinding.GraphAsset>(userData, userVehicle, "CommonGraph"); }
        }

        public PathFinding.GraphAsset HandicappedGraph
        {
            get { return ReadObject<PathFinding.GraphAsset>(userData, userVehicle, "HandicappedGraph"); }
        }

        public bool IsBus()
        {
            // False when the definition or the value is missing, as well as when it is stored
            // false.
            return ReadBool(userData, userVehicle, "IsBus");
        }

        /// <summary>
        /// Each flag reads HudConfigurationParameters again; if the vehicle has no such value, the
        /// getter yields null and these methods throw NullReferenceException.
        /// </summary>
        public bool ABS() { return HudConfigurationParameters.ABS; }
        public bool ASR() { return HudConfigurationParameters.ASR; }
        public bool ESP() { return HudConfigurationParameters.ESP; }
        public bool Inclinometer() { return HudConfigurationParameters.Inclinometer; }
        public bool SpeedLimiterOnBoard() { return HudConfigurationParameters.SpeedLimiterOnBoard; }
        public bool CruiseSpeedOnBoard() { return HudConfigurationParameters.CruiseSpeedOnBoard; }
        public bool ParkingSensorOnBoard() { return HudConfigurationParameters.ParkingSensorOnBoard; }
        public bool BlindSpotOnBoardOnBoard() { return HudConfigurationParameters.BlindSpotOnBoard; }
        public bool BrakeAssistantDevice() { return HudConfigurationParameters.BrakeAssistantDevice; }
        public bool HasChainsAvailable() { return HudConfigurationParameters.AvailableChains; }
        public bool HasSnowThickness() { return HudConfigurationParameters.SnowThickness; }
        public bool HasWindDirection() { return HudConfigurationParameters.WindDirection; }
        public bool HasWindIntensity() { return HudConfigurationParameters.WindIntensity; }
        public bool AllowableLoadType() { return HudConfigurationParameters.AllowableLoadType; }
        public bool AllowableLoadViscosity() { return HudConfigurationParameters.AllowableLoadViscosity; }
        public bool LongitudinalLoadPosition() { return HudConfigurationParameters.LongitudinalLoadPosition; }
        public bool VerticalLoadPosition() { return HudConfigurationParameters.VerticalLoadPosition; }
        public bool LateralLoadPosition() { return HudConfigurationParameters.LateralLoadPosition; }

        /// <summary>
        /// Reads the object variable of that name of an item, or null if the item has not it.
        /// </summary>
        internal static T ReadObject<T>(UserData userData, ItemWithVariables item, string variableName) where T : UnityEngine.Object
        {
            // A name with no definition in userData and a definition the item has no value for
            // both give null.
            VariableDefinition definition = userData.variables.GetByName(variableName);
            if (definition == null || !item.values.Exists(definition))
            {
                return null;
            }
            // The cast with as gives null rather than an exception when the stored object is of
            // another type, for example a HUDVehicleData read as TelemetryFilter.
            return item.values.ReadObject(definition) as T;
        }

        private static bool ReadBool(UserData userData, ItemWithVariables item, string variableName)
        {
            VariableDefinition definition = userData.variables.GetByName(variableName);
            // Short-circuit evaluation means ReadBool runs only after the definition is found and
            // the item has a value for it.
            return definition != null && item.values.Exists(definition) && item.values.ReadBool(definition);
        }
    }
}
