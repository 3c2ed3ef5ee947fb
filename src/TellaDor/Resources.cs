/*
 * Defines the XML-mapped data objects for free exercises: the settings an exercise starts with,
 * the results it produces, goals with their repetition times, and a scheduled-exercise wrapper.
 * Each class is a plain holder whose public members XmlSerializer maps to uppercase element names
 * through attributes. Values are kept as strings, and none are parsed or validated here.
 * FreeExerciseConfig can also be built from a string-to-string map, looking up each setting by key
 * and leaving missing ones null. Goal contains RepetitionsTimes entries and its ToString calls
 * theirs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor
{
    // XML Scheme <CONFIGURATION>
    // Scenario                         "SCENARIO"
    // Spawn Point                      "SPAWN_POINT"
    // Session Time                     "SESSION_TIME"

    // Day time                         "DAYTIME"
    // Day speed                        "DAYSPEED"

    // Weather type                     "WEATHER_TYPE"
    // Weather intensity                "WEATHER_INTENSITY"
    // Wind intensity                   "WIND_INTENSITY"

    // Vehicle type                     "VEHICLE_TYPE"
    // Transmission kype                "TRANSMISSION_TYPE"

    // Weight charge                    "WEIGHT_CHARGE"
    // Position charge                  "POSITION_CHARGE"
    // Lateral position charge          "LAT_POSITION_CHARGE"
    // Vertical position charge         "VERT_POSITION_CHARGE"

    // Charge viscosity                 "CHARGE_VISCOSITY"

    // Front wheel pressure             "F_WHEEL_PRESSURE"
    // Rear wheel pressure              "R_WHEEL_PRESSURE"

    // Pedestrian intensity             "PEDESTRIAN_INTENSITY"
    // Pedestrian type                  "PEDESTRIAN_TYPE"

    // Traffic intensity                "TRAFFIC_INTENSITY"
    // Traffic stress                   "TRAFFIC_STRESS"

    // Final repetition                 "FINAL_REPETITION"

    // Car breakdown                    "CAR_BREAKDOWN"

    // Fuel                             "FUEL"
    // Beer                             "BEER"
    // Wine                             "WINE"
    // Champagne                        "CHAMPAGNE"
    // Vodka                            "VODKA"
    // Whiskey                          "WHISKEY"

    // Driver weight                    "DRIVER_WEIGHT"
    // Ingestion time                   "INGESTION_TIME"
    // Ingestion speed                  "INGESTION_SPEED"

    // Fatigue                          "FATIGUE"

    // Electronic Access
    // ESP                              "ESP"
	// ABS                              "ABS"
	// ASR                              "ASR"
	// SpeedLimiter                     "SPEED_LIMITER"
    // CruiseSpeed                      "CRUISE_SPEED"
	// BlindSpotSensor                  "BLIND_SPOT_SENSOR"
	// ParkingSensor                    "PARKING_SENSOR"
    // BrakeAssistant                   "BRAKE_ASSISTANT"

    // Off Road Access
	// Chains                           "CHAINS"
	// Inclinometer                     "INCLINOMETER"

    public class FreeExerciseConfig
    {
		#region Properties
        /// <summary>
        /// Each property maps to the XML child element named in its attribute. Renaming a C#
        /// property keeps the XML format, while changing the element string changes which element
        /// is read. A null property is left out when XmlSerializer writes the object.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SCENARIO")]
        public string Scenario { get; set; }
        [System.Xml.Serialization.XmlElement("SPAWN_POINT")]
        public string SpawnPoint { get; set; }
        [System.Xml.Serialization.XmlElement("SESSION_TIME")]
        public string SessionTime { get; set; }
        [System.Xml.Serialization.XmlElement("DAYTIME")]
        public string DayTime { get; set; }
        [System.Xml.Serialization.XmlElement("DAYSPEED")]
        public string DaySpeed { get; set; }
        [System.Xml.Serialization.XmlElement("WEATHER_TYPE")]
        public string WeatherType { get; set; }
        [System.Xml.Serialization.XmlElement("WEATHER_INTENSITY")]
        public string WeatherIntensity { get; set; }
        [System.Xml.Serialization.XmlElement("WIND_INTENSITY")]
        public string WindIntensity { get; set; }
        /// <summary>
        /// WindDirection, like ChargeType and SnowThickness, is mapped and filled by the dictionary
        /// constructor even though the key list above the class does not name it.
        /// </summary>
        [System.Xml.Serialization.XmlElement("WIND_DIRECTION")]
        public string WindDirection { get; set; }
        [System.Xml.Serialization.XmlElement("VEHICLE_TYPE")]
        public string VehicleType { get; set; }
        [System.Xml.Serialization.XmlElement("TRANSMISSION_TYPE")]
        public string TransmissionType { get; set; }
        [System.Xml.Serialization.XmlElement("WEIGHT_CHARGE")]
        public string WeightCharge { get; set; }
        [System.Xml.Serialization.XmlElement("POSITION_CHARGE")]
        public string PositionCharge { get; set; }
        [System.Xml.Serialization.XmlElement("LAT_POSITION_CHARGE")]
        public string LateralPositionCharge { get; set; }
        [System.Xml.Serialization.XmlElement("VERT_POSITION_CHARGE")]
        public string VerticalPositionCharge { get; set; }
        [System.Xml.Serialization.XmlElement("CHARGE_TYPE")]
        public string ChargeType { get; set; }
        [System.Xml.Serialization.XmlElement("CHARGE_VISCOSITY")]
        public string ChargeViscosity { get; set; }
        /// <summary>
        /// The XML element names here are F_WHEEL_PRESSURE and R_WHEEL_PRESSURE, but the dictionary
        /// constructor looks these two values up under F_TIRES_PRESSURE and R_TIRES_PRESSURE.
        /// </summary>
        [System.Xml.Serialization.XmlElement("F_WHEEL_PRESSURE")]
        public string FWheelPressure { get; set; }
        [System.Xml.Serialization.XmlElement("R_WHEEL_PRESSURE")]
        public string RWheelPressure { get; set; }
        [System.Xml.Serialization.XmlElement("PEDESTRIAN_INTENSITY")]
        public string PedestrianIntensity { get; set; }
        [System.Xml.Serialization.XmlElement("PEDESTRIAN_TYPE")]
        public string PedestrianType { get; set; }
        [System.Xml.Serialization.XmlElement("TRAFFIC_INTENSITY")]
        public string TrafficIntensity { get; set; }
        [System.Xml.Serialization.XmlElement("TRAFFIC_STRESS")]
        public string TrafficStress { get; set; }
        /// <summary>
        /// FinalRepetition and CarBreakdown are set only through XML or direct assignment; the
        /// dictionary constructor does not look up their keys, so they stay null there.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FINAL_REPETITION")]
        public string FinalRepetition { get; set; }
        [System.Xml.Serialization.XmlElement("CAR_BREAKDOWN")]
        public string CarBreakdown { get; set; }
        [System.Xml.Serialization.XmlElement("FUEL")]
        public string Fuel { get; set; }
        [System.Xml.Serialization.XmlElement("BEER")]
        public string Beer { get; set; }
        [System.Xml.Serialization.XmlElement("WINE")]
        public string Wine { get; set; }
        [System.Xml.Serialization.XmlElement("CHAMPAGNE")]
        public string Champagne { get; set; }
        [System.Xml.Serialization.XmlElement("VODKA")]
        public string Vodka { get; set; }
        [System.Xml.Serialization.XmlElement("WHISKEY")]
        public string Whiskey { get; set; }
        [System.Xml.Serialization.XmlElement("DRIVER_WEIGHT")]
        public string DriverWeight { get; set; }
        [System.Xml.Serialization.XmlElement("INGESTION_TIME")]
        public string IngestionTime { get; set; }
        /// <summary>
        /// The underscore is part of the property name and appears as such in the ToString output.
        /// </summary>
        [System.Xml.Serialization.XmlElement("INGESTION_SPEED")]
        public string Ingestion_Speed { get; set; }
        [System.Xml.Serialization.XmlElement("FATIGUE")]
        public string Fatigue { get; set; }
		/// <summary>
		/// The driver-aid values from ESP down to BrakeAssistant are plain strings too; nothing
		/// here restricts them to a fixed set of values.
		/// </summary>
		[System.Xml.Serialization.XmlElement("ESP")]
        public string ESP { get; set; }
		[System.Xml.Serialization.XmlElement("ABS")]
        public string ABS { get; set; }
		[System.Xml.Serialization.XmlElement("ASR")]
        public string ASR { get; set; }
		[System.Xml.Serialization.XmlElement("SPEED_LIMITER")]
        public string SpeedLimiter { get; set; }
        [System.Xml.Serialization.XmlElement("CRUISE_SPEED")]
        public string CruiseSpeed { get; set; }
		[System.Xml.Serialization.XmlElement("BLIND_SPOT_SENSOR")]
        public string BlindSpotSensor { get; set; }
		[System.Xml.Serialization.XmlElement("PARKING_SENSOR")]
        public string ParkingSensor { get; set; }
		[System.Xml.Serialization.XmlElement("BRAKE_ASSISTANT")]
        public string BrakeAssistant { get; set; }
		/// <summary>
		/// Read by the dictionary constructor right after SESSION_TIME, under the same key as its
		/// XML element.
		/// </summary>
		[System.Xml.Serialization.XmlElement("SNOW_THICKNESS")]
        public string SnowThickness { get; set; }
		[System.Xml.Serialization.XmlElement("CHAINS")]
        public string Chains { get; set; }
		[System.Xml.Serialization.XmlElement("INCLINOMETER")]
        public string Inclinometer { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Concatenates a one-line summary for logs; null values print as empty text because string
        /// concatenation treats null as empty. SpawnPoint, WindIntensity, WindDirection, the charge
        /// weight, position and type values, and BrakeAssistant are not included, so they cannot be
        /// checked from this output.
        /// </summary>
        public override string ToString()
        {
            return
                "[FreeExerciseConfig: " +
                    "Scenario=" + this.Scenario + ", " +
                    "DayTime=" + this.DayTime + ", " +
                    "DaySpeed=" + this.DaySpeed + ", " +
                    "WeatherType=" + this.WeatherType + ", " +
                    "WeatherIntensity=" + this.WeatherIntensity + ", " +
                    "VehicleType=" + this.VehicleType + ", " +
                    "TransmissionType=" + this.TransmissionType + ", " +
                    "ChargeViscosity=" + this.ChargeViscosity + ", " +
                    "FWheelPressure=" + this.FWheelPressure + ", " +
                    "RWheelPressure=" + this.RWheelPressure + ", " +
                    "PedestrianIntensity=" + this.PedestrianIntensity + ", " +
                    "PedestrianType=" + this.PedestrianType + ", " +
                    "TrafficIntensity=" + this.TrafficIntensity + ", " +
                    "TrafficStress=" + this.TrafficStress + ", " +
                    "FinalRepetition=" + this.FinalRepetition + ", " +
                    "CarBreakdown=" + this.CarBreakdown + " " +
                    "Fuel=" + this.Fuel + ", " +
                    "Beer=" + this.Beer + ", " +
                    "Wine=" + this.Wine + ", " +
                    "Champagne=" + this.Champagne + ", " +
                    "Vodka=" + this.Vodka + ", " +
                    "Whiskey=" + this.Whiskey + ", " +
                    "DriverWeight=" + this.DriverWeight + ", " +
                    "IngestionTime=" + this.IngestionTime + ", " +
                    "Ingestion_Speed =" + this.Ingestion_Speed + ", " +
                    "Fatigue=" + this.Fatigue + ", " +
                    "SessionTime=" + this.SessionTime + ", " +
                    "ESP=" + this.ESP + ", " +
                    "ABS=" + this.ABS + ", " +
                    "ASR=" + this.ASR + ", " +
                    "SpeedLimiter=" + this.SpeedLimiter + ", " +
                    "CruiseSpeed=" + this.CruiseSpeed + ", " +
                    "BlindSpotSensor=" + this.BlindSpotSensor + ", " +
                    "ParkingSensor=" + this.ParkingSensor + ", " +
                    "SnowThickness=" + this.SnowThickness + ", " +
                    "Chains=" + this.Chains + ", " +
                    "Inclinometer=" + this.Inclinometer +
                "]";
        }
        #region Constructors
        /// <summary>
        /// Parameterless constructor used by XmlSerializer; every property starts as null.
        /// </summary>
        public FreeExerciseConfig() { }
        /// <summary>
        /// Fills each property it looks up from a key/value map, one lookup per key. Keys match
        /// according to the dictionary's own comparer. A missing key gives null rather than an
        /// exception, while a null dictionary throws NullReferenceException on the first lookup.
        /// Extra keys are ignored. Example: a map holding only SCENARIO and ABS sets Scenario and
        /// ABS and leaves all other properties null.
        /// </summary>
        public FreeExerciseConfig(Dictionary<string, string> parameters)
        {
            // Each assignment is independent, so the order of these lookups does not affect the
            // result.
            this.Scenario = this.SetParameter("SCENARIO", parameters);
            this.SpawnPoint = this.SetParameter("SPAWN_POINT", parameters);
            this.SessionTime = this.SetParameter("SESSION_TIME", parameters);
            this.SnowThickness = this.SetParameter("SNOW_THICKNESS", parameters);
            this.DayTime = this.SetParameter("DAYTIME", parameters);
            this.DaySpeed = this.SetParameter("DAYSPEED", parameters);
            this.WindDirection = this.SetParameter("WIND_DIRECTION", parameters);
            this.WindIntensity = this.SetParameter("WIND_INTENSITY", parameters);
            this.WeatherType = this.SetParameter("WEATHER_TYPE", parameters);
            this.WeatherIntensity = this.SetParameter("WEATHER_INTENSITY", parameters);
            this.VehicleType = this.SetParameter("VEHICLE_TYPE", parameters);
            this.TransmissionType = this.SetParameter("TRANSMISSION_TYPE", parameters);
            // Example: a map with F_WHEEL_PRESSURE but no F_TIRES_PRESSURE leaves FWheelPressure
            // null.
            this.FWheelPressure = this.SetParameter("F_TIRES_PRESSURE", parameters);
            this.RWheelPressure = this.SetParameter("R_TIRES_PRESSURE", parameters);
            // The driver-aid and off-road keys from ABS to INCLINOMETER are looked up under the
            // same names as their XML elements.
            this.ABS = this.SetParameter("ABS", parameters);
            this.ASR = this.SetParameter("ASR", parameters);
            this.ESP = this.SetParameter("ESP", parameters);
            this.SpeedLimiter = this.SetParameter("SPEED_LIMITER", parameters);
            this.CruiseSpeed = this.SetParameter("CRUISE_SPEED", parameters);
            this.BlindSpotSensor = this.SetParameter("BLIND_SPOT_SENSOR", parameters);
            this.ParkingSensor = this.SetParameter("PARKING_SENSOR", parameters);
            this.BrakeAssistant = this.SetParameter("BRAKE_ASSISTANT", parameters);
			this.Chains = this.SetParameter("CHAINS", parameters);
            this.Inclinometer = this.SetParameter("INCLINOMETER", parameters);
            this.Fuel = this.SetParameter("FUEL", parameters);
            this.PositionCharge = this.SetParameter("POSITION_CHARGE", parameters);
            this.LateralPositionCharge = this.SetParameter("LAT_POSITION_CHARGE", parameters);
            this.VerticalPositionCharge = this.SetParameter("VERT_POSITION_CHARGE", parameters);
            this.WeightCharge = this.SetParameter("WEIGHT_CHARGE", parameters);
            this.ChargeViscosity = this.SetParameter("CHARGE_VISCOSITY", parameters);
            this.ChargeType = this.SetParameter("CHARGE_TYPE", parameters);
            this.PedestrianIntensity = this.SetParameter("PEDESTRIAN_INTENSITY", parameters);
            this.PedestrianType = this.SetParameter("PEDESTRIAN_TYPE", parameters);
            this.TrafficIntensity = this.SetParameter("TRAFFIC_INTENSITY", parameters);
            this.TrafficStress = this.SetParameter("TRAFFIC_STRESS", parameters);
            // Drink, driver weight and ingestion values are copied as raw strings; no amount is
            // computed from them here.
            this.Beer = this.SetParameter("BEER", parameters);
            this.Wine = this.SetParameter("WINE", parameters);
            this.Champagne = this.SetParameter("CHAMPAGNE", parameters);
            this.Vodka = this.SetParameter("VODKA", parameters);
            this.Whiskey = this.SetParameter("WHISKEY", parameters);
            this.DriverWeight = this.SetParameter("DRIVER_WEIGHT", parameters);
            this.IngestionTime = this.SetParameter("INGESTION_TIME", parameters);
            this.Ingestion_Speed = this.SetParameter("INGESTION_SPEED", parameters);
            this.Fatigue = this.SetParameter("FATIGUE", parameters);
        }
        #endregion
        /// <summary>
        /// Only reads; it assigns nothing itself. It returns the value stored under key, or null
        /// when the key is absent. A key present with a null value also returns null, so the caller
        /// cannot tell the two cases apart.
        /// </summary>
        private string SetParameter(string key, Dictionary<string, string> parameters)
        {
            string param;
            // TryGetValue sets param only when the key is found, which avoids a separate
            // ContainsKey lookup.
            if (parameters.TryGetValue(key, out param))
            {
                return param;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }

    // XML Scheme <CONFIGURATION>
    // Driving Time                     "DRIVING_TIME"
    // Speed                            "SPEED"
    // Distance Traveled                "DISTANCE_TRAVELED"
    // Fuel Consumption                 "FUEL_CONSUMPTION"
    // Emission                         "EMISSIONS"
    // Range                            "RANGE"

    // Gears                            "GEARSHIFTS"
    // Clutches                         "CLUTCHES"
    // Gas Time                         "GAS_TIME"
    // Clutch Time                      "CLUTCH_TIME"
    // Brake Time                       "BRAKE_TIME"
    // Handbrake Time                   "HANDBRAKE_TIME"
    // Inching Pedal time               "INCHING_PEDAL_TIME"
    // Deadman Pedal Time               "DEADMAN_PEDAL_TIME"
    // Wrong Gearshifts                 "WRONG_GEARSHIFTS"

    // Gear -2 Time                     "GEAR_BACK_2_TIME"
    // Gear -1 Time                     "GEAR_BACK_1_TIME"
    // Gear 0  Time                     "GEAR_0_TIME"
    // Gear 1  Time                     "GEAR_1_TIME"
    // Gear 2  Time                     "GEAR_2_TIME"
    // Gear 3  Time                     "GEAR_3_TIME"
    // Gear 4  Time                     "GEAR_4_TIME"
    // Gear 5  Time                     "GEAR_5_TIME"
    // Gear 6  Time                     "GEAR_6_TIME"
    // Gear 7  Time                     "GEAR_7_TIME"
    // Gear 8  Time                     "GEAR_8_TIME"
    // Gear 9  Time                     "GEAR_9_TIME"
    // Gear 10 Time                     "GEAR_10_TIME"
    // Gear 11 Time                     "GEAR_11_TIME"
    // Gear 12 Time                     "GEAR_12_TIME"
    // Gear 13 Time                     "GEAR_13_TIME"
    // Gear 14 Time                     "GEAR_14_TIME"
    // Gear 15 Time                     "GEAR_15_TIME"
    // Gear 16 Time                     "GEAR_16_TIME"

    // Fuel Rate                        "FUEL_RATE"
    // Accumulated Consumption          "ACCUMULATED_CONSUMPTION"

    // Snow                             "SNOW_VOL"
    // Max Rolling                      "MAX_ROLLING"
    // Max Pitching                     "MAX_PITCHING"

    // Sand Gro                         "SAND_GRO"
    // Sand dum                         "SAND_DUM"
    // Rock Gro                         "ROCK_GRO"
    // Rock dum                         "ROCK_DUM"
    // Mat Cru                          "MAT_CRU"

    // Cargos moved                     "CARGOS_MOVED"
    // Lift displacement                "LIFT_DISPLACEMENT"

    // Wheel angle                      "WHEEL_ANGLE"
    // Collision average                "COLLISION_ACCELERATION_AVERAGE"

    public class FreeExerciseResults
    {
        #region Properties
        /// <summary>
        /// Measured results of a free exercise, one string per XML element named by its attribute.
        /// No units or formats are enforced, so values stay exactly as they appear in the XML or as
        /// assigned.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DRIVING_TIME")]
        public string DrivingTime { get; set; }
        [System.Xml.Serialization.XmlElement("SPEED")]
        public string Speed { get; set; }
        [System.Xml.Serialization.XmlElement("DISTANCE_TRAVELED")]
        public string DistanceTraveled { get; set; }
        /// <summary>
        /// The C# name is Fuel but the element is FUEL_CONSUMPTION; XML files use the element name.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FUEL_CONSUMPTION")]
        public string Fuel { get; set; }
        [System.Xml.Serialization.XmlElement("EMISSIONS")]
        public string Emissions { get; set; }
        [System.Xml.Serialization.XmlElement("RANGE")]
        public string Range { get; set; }

        /// <summary>
        /// Gears maps to the GEARSHIFTS element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("GEARSHIFTS")]
        public string Gears { get; set; }
        [System.Xml.Serialization.XmlElement("CLUTCHES")]
        public string Clutches { get; set; }
        [System.Xml.Serialization.XmlElement("GAS_TIME")]
        public string GasTime { get; set; }
        [System.Xml.Serialization.XmlElement("CLUTCH_TIME")]
        public string ClutchTime { get; set; }
        [System.Xml.Serialization.XmlElement("BRAKE_TIME")]
        public string BrakeTime { get; set; }
        [System.Xml.Serialization.XmlElement("HANDBRAKE_TIME")]
        public string HandbrakeTime { get; set; }
        [System.Xml.Serialization.XmlElement("INCHING_PEDAL_TIME")]
        public string InchingPedalTime { get; set; }
        [System.Xml.Serialization.XmlElement("DEADMAN_PEDAL_TIME")]
        public string DeadmanPedalTime { get; set; }
        [System.Xml.Serialization.XmlElement("WRONG_GEARSHIFTS")]
        public string WrongGearShifts { get; set; }
        /// <summary>
        /// Per-gear times run from reverse B2 and B1 through gear 16, each a separate element; a
        /// file that lacks a gear element leaves that property null on reading.
        /// </summary>
        [System.Xml.Serialization.XmlElement("GEAR_BACK_2_TIME")]
        public string GearTimeB2 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_BACK_1_TIME")]
        public string GearTimeB1 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_0_TIME")]
        public string GearTime0 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_1_TIME")]
        public string GearTime1 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_2_TIME")]
        public string GearTime2 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_3_TIME")]
        public string GearTime3 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_4_TIME")]
        public string GearTime4 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_5_TIME")]
        public string GearTime5 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_6_TIME")]
        public string GearTime6 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_7_TIME")]
        public string GearTime7 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_8_TIME")]
        public string GearTime8 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_9_TIME")]
        public string GearTime9 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_10_TIME")]
        public string GearTime10 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_11_TIME")]
        public string GearTime11 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_12_TIME")]
        public string GearTime12 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_13_TIME")]
        public string GearTime13 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_14_TIME")]
        public string GearTime14 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_15_TIME")]
        public string GearTime15 { get; set; }
        [System.Xml.Serialization.XmlElement("GEAR_16_TIME")]
        public string GearTime16 { get; set; }

        /// <summary>
        /// Fuel rate and accumulated consumption are separate elements beside FUEL_CONSUMPTION;
        /// this class does not derive one from another.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FUEL_RATE")]
        public string FuelRate { get; set; }
        [System.Xml.Serialization.XmlElement("ACCUMULATED_CONSUMPTION")]
        public string AccumulatedConsumption { get; set; }

        /// <summary>
        /// Snow volume and the maximum roll and pitch values are stored as the text of their
        /// elements.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SNOW_VOL")]
        public string SnowVol { get; set; }
        [System.Xml.Serialization.XmlElement("MAX_ROLLING")]
        public string MaxRolling { get; set; }
        [System.Xml.Serialization.XmlElement("MAX_PITCHING")]
        public string MaxPitching { get; set; }

        [System.Xml.Serialization.XmlElement("SAND_GRO")]
        public string SandGro { get; set; }
        [System.Xml.Serialization.XmlElement("SAND_DUM")]
        public string SandDum { get; set; }
        [System.Xml.Serialization.XmlElement("ROCK_GRO")]
        public string RockGro { get; set; }
        [System.Xml.Serialization.XmlElement("ROCK_DUM")]
        public string RockDum { get; set; }
        [System.Xml.Serialization.XmlElement("MAT_CRU")]
        public string MatCru { get; set; }

        /// <summary>
        /// Cargo and lift results are stored as text like the rest; a file without these elements
        /// leaves them null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("CARGOS_MOVED")]
        public string CargosMoved { get; set; }
        [System.Xml.Serialization.XmlElement("LIFT_DISPLACEMENT")]
        public string LiftDisplacement { get; set; }

        /// <summary>
        /// WheelEulerAngle is written as WHEEL_ANGLE.
        /// </summary>
        [System.Xml.Serialization.XmlElement("WHEEL_ANGLE")]
        public string WheelEulerAngle { get; set; }
        /// <summary>
        /// Stored as given; no averaging happens in this class.
        /// </summary>
        [System.Xml.Serialization.XmlElement("COLLISION_ACCELERATION_AVERAGE")]
        public string CollisionAccelerationAverage { get; set; }

        /// <summary>
        /// A public field, not a property, and null until assigned. On reading, XmlSerializer
        /// creates the list when an EVENTS wrapper element is present and adds one EventHistory per
        /// EVENT child. When the field is null at write time, the EVENTS element is left out.
        /// </summary>
        [System.Xml.Serialization.XmlArray("EVENTS"), System.Xml.Serialization.XmlArrayItem("EVENT")]
        public List<EventHistory> events;
        /// <summary>
        /// Same pattern as events: INFRACTIONS wraps INFRACTION_ERROR children, each read into a
        /// HistoryLog.
        /// </summary>
        [System.Xml.Serialization.XmlArray("INFRACTIONS"), System.Xml.Serialization.XmlArrayItem("INFRACTION_ERROR")]
        public List<HistoryLog> infractions;
        #endregion
        #region Methods
        /// <summary>
        /// Summarizes only driving time, distance and speed, in that order; all other results and
        /// both lists are left out.
        /// </summary>
        public override string ToString()
        {
            return
                "DrivingTime: " + this.DrivingTime +
                ", DistanceTraveled: " + this.DistanceTraveled +
                ", Speed: " + this.Speed;
        }
        #endregion
    }

    // XML Scheme <GOAL>
    // Goal Name                              "SPEED_LIMIT_45"
    // Goal Text                              Ex:  "Speed Limit of 45Kmh"
    // Goal Requiered
    // Goal Achieved
    // Goal Repetitions
    //         Time                           Ex: "00:01:15"
    //         Type                           Ex: Driving
    public class Goal
    {
        #region Properties
        /// <summary>
        /// One goal of an exercise. Required, Achieved and GoalRepetitions are strings as stored in
        /// XML, so comparing them as numbers needs parsing first.
        /// </summary>
        [System.Xml.Serialization.XmlElement("GOAL_NAME")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlElement("GOAL_DESCRIPTION")]
        public string Description { get; set; }
        [System.Xml.Serialization.XmlElement("GOAL_REQUIRED")]
        public string Required { get; set; }
        [System.Xml.Serialization.XmlElement("GOAL_ACHIEVED")]
        public string Achieved { get; set; }
        /// <summary>
        /// Held separately from GoalTimes, so this class does not keep the repetition count text
        /// and the number of list entries in step.
        /// </summary>
        [System.Xml.Serialization.XmlElement("GOAL_REPETITIONS")]
        public string GoalRepetitions { get; set; }
        /// <summary>
        /// A public field set by the constructor. Because the list already exists, XmlSerializer
        /// adds the REPETITIONS_TIMES entries to it when reading.
        /// </summary>
        [System.Xml.Serialization.XmlArray("GOAL_TIMES"), System.Xml.Serialization.XmlArrayItem("REPETITIONS_TIMES")]
        public List<RepetitionsTimes> GoalTimes;
        #endregion
        #region Methods
        #region Constructors
        /// <summary>
        /// Starts with an empty list so ToString and callers can enumerate GoalTimes without a null
        /// check.
        /// </summary>
        public Goal()
        {
            GoalTimes = new List<RepetitionsTimes>();
        }
        #endregion

        /// <summary>
        /// Joins each repetition's own ToString with commas; with an empty list the GoalTimes part
        /// is empty. If GoalTimes has been set to null this throws, since ToArray is called on it.
        /// Example: two entries give their two bracketed summaries separated by a single comma.
        /// </summary>
        public override string ToString()
        {
            return
                "[Goal: " +
                    "Name=" + this.Name + ", " +
                    "Description=" + this.Description + ", " +
                    "Required=" + this.Required + ", " +
                    "Achieved=" + this.Achieved + ", " +
                    "GoalRepetitions=" + this.GoalRepetitions + ", " +
                    "GoalTimes="
                        + string.Join
                            (",", this.GoalTimes
                                .ToArray()
                                .Select(x => x.ToString())
                            ) +
                "]";
        }
        #endregion
    }

    // XML Scheme <GOAL>
    // Goal Repetitions
    //         Time                           Ex: "00:01:15"
    //         Type                           Ex: Driving
    #region Repetitions Times
    public class RepetitionsTimes
    {
        #region Properties
        /// <summary>
        /// One repetition's time and type, both kept as the text of the TIME and TYPE elements; a
        /// time such as 00:01:15 stays a string.
        /// </summary>
        [System.Xml.Serialization.XmlElement("TIME")]
        public string Time { get; set; }
        [System.Xml.Serialization.XmlElement("TYPE")]
        public string Type { get; set; }
        #endregion
        #region Methods
        #region Constructors
        /// <summary>
        /// Public parameterless constructor required by XmlSerializer.
        /// </summary>
        public RepetitionsTimes()
        {
        }
        #endregion
        /// <summary>
        /// Formats both fields for Goal.ToString; null fields print as empty text.
        /// </summary>
        public override string ToString()
        {
            return
                "[RepetitionsTimes: " +
                    "Time=" + this.Time + ", " +
                    "Type=" + this.Type +
                "]";
        }
        #endregion
    }
    #endregion

    #region Scheduled Exercise
    /// <summary>
    /// Wraps one exercise configuration under an EXERCISE_CONFIG element so a scheduled entry can
    /// be read from or written to XML.
    /// </summary>
    public class ScheduledExercise
    {
        #region Properties
        /// <summary>
        /// The ExerciseConfig type's own mapping decides what is inside this element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("EXERCISE_CONFIG")]
        public ExerciseConfig ExerciseConfig { get; set; }
        #endregion
        #region Methods
        public override string ToString()
        {
            // string.Format renders a null ExerciseConfig as empty text and otherwise uses that
            // object's ToString.
            return string.Format("[ScheduledExercise: ExerciseConfig={0}]", ExerciseConfig);
        }
        #endregion
    }
    #endregion
}
