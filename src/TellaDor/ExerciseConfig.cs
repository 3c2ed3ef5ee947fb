using System.Xml.Serialization;
using System.Collections.Generic;

namespace TellaDor
{
    /// <summary>
    /// Exercise config.
    /// </summary>
    public class ExerciseConfig
    {
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        /// <returns>Id of the session.</returns>
        [XmlElement("SESSION_ID")]
        public string SessionID { get; set; }

        /// <summary>
        /// Gets or sets the exercise ID
        /// </summary>
        /// <returns>Id of the exercise.</returns>
        [XmlElement("EXERCISE_ID")]
        public string ExerciseID { get; set; }

        /// <summary>
        /// Gets or sets type.
        /// </summary>
        /// <returns>Type.</returns>
        [XmlElement("EXERCISE_TYPE")]
        public string ExerciseType { get; set; }

        /// <summary>
        /// Gets or sets SessionTime
        /// </summary>
        /// <returns>SessionTime.</returns>
        [XmlElement("SESSION_TIME")]
        public string SessionTime { get; set; }

        /// <summary>
        /// Gets or sets SCENARIO
        /// </summary>
        /// <returns>The Scenario</returns>
        [XmlElement ("SCENARIO")]
        public string Scenario { get; set; }

        /// <summary>
        /// Gets or sets SPAWN_POINT
        /// </summary>
        /// <returns>The Spawn_Point</returns>
        [XmlElement("SPAWN_POINT")]
        public string SpawnPoint { get; set;}

        /// <summary>
        /// Gets or sets DaytTime
        /// </summary>
        /// <returns>The DaytTime</returns>
        [XmlElement("DAYTIME")]
        public string DayTime { get; set; }

        /// <summary>
        /// Gets or sets WEATHER_TYPE
        /// </summary>
        /// <returns>WEATHER_TYPE</returns>
        [XmlElement("WEATHER_TYPE")]
        public string WeatherType { get; set; }

        /// <summary>
        /// Gets or sets WeatherIntensity
        /// </summary>
        /// <returns>The WeatherIntensity</returns>
        [XmlElement("WEATHER_INTENSITY")]
        public string WeatherIntensity { get; set; }
        /// <summary>
        /// Gets or sets Wind_Intensity
        /// </summary>
        /// <returns>The wind intensity.</returns>
        [XmlElement("WIND_INTENSITY")]
        public string WindIntensity { get; set; }

        /// <summary>
        /// Gets or sets Wind_Direction
        /// </summary>
        /// <returns>The wind direction.</returns>
        [XmlElement("WIND_DIRECTION")]
        public string WindDirection { get; set; }

        /// <summary>
        /// Gets or sets TRAFFIC_INTENSITY
        /// </summary>
        /// <returns>TrafficIntensity</returns>
        [XmlElement("TRAFFIC_INTENSITY")]
        public string TrafficIntensity { get; set; }

        /// <summary>
        /// Gets or sets VehicleType.
        /// </summary>
        /// <returns>VehicleType.</returns>
        [XmlElement("VEHICLE_TYPE")]
        public string VehicleType { get; set; }


        /// <summary>
        /// Gets or sets Transmission
        /// </summary>
        /// <returns>Type.</returns>
        [XmlElement("TRANSMISSION_TYPE")]
        public string TransmissionType { get; set; }

        /// <summary>
        /// Gets or sets ChargeType.
        /// </summary>
        /// <returns>ChargeType.</returns>
        [XmlElement("CHARGE_TYPE")]
        public string ChargeType { get; set; }

        /// <summary>
        /// Gets or sets PositionCharge
        /// </summary>
        /// <returns>PositionCharge.</returns>
        [XmlElement("POSITION_CHARGE")]
        public string PositionCharge { get; set; }

        /// <summary>
        /// Gets or sets LatPositionCharge
        /// </summary>
        /// <returns>LatPositionCharge.</returns>
        [XmlElement("LAT_POSITION_CHARGE")]
        public string LateralPositionCharge { get; set; }

        /// <summary>
        /// Gets or sets VertPositionCharge
        /// </summary>
        /// <returns>VertPositionCharge.</returns>
        [XmlElement("VERT_POSITION_CHARGE")]
        public string VerticalPositionCharge { get; set; }

        /// <summary>
        /// Gets or sets WeightCharge
        /// </summary>
        /// <returns>WeightCharge.</returns>
        [XmlElement("WEIGHT_CHARGE")]
        public string WeightCharge { get; set; }

        /// <summary>
        /// Gets or sets ABS
        /// </summary>
        /// <returns>ABS.</returns>
        [XmlElement("ABS")]
        public string ABS { get; set; }

        /// <summary>
        /// Gets or sets ASR
        /// </summary>
        /// <returns>ASR.</returns>
        [XmlElement("ASR")]
        public string ASR { get; set; }

        /// <summary>
        /// Gets or sets ESP
        /// </summary>
        /// <returns>ESP.</returns>
        [XmlElement("ESP")]
        public string ESP { get; set; }

        /// <summary>
        /// Gets or sets TC
        /// </summary>
        /// <returns>TC</returns>
        [XmlElement("TC")]
        public string TC { get; set; }

        /// <summary>
        /// Gets or sets CHARGE_VISCOSITY.
        /// </summary>
        /// <returns>CHARGE_VISCOSITY</returns>
        [XmlElement("CHARGE_VISCOSITY")]
        public string ChargeViscosity { get; set; }

        /// <summary>
        /// Gets or sets SPEED_LIMITER.
        /// </summary>
        /// <returns>SPEED_LIMITER</returns>
        [XmlElement("SPEED_LIMITER")]
        public string SpeedLimiter { get; set; }

        /// <summary>
        /// Gets or sets CRUISE_SPEED.
        /// </summary>
        /// <returns>CRUISE_SPEED</returns>
        [XmlElement("CRUISE_SPEED")]
        public string CruiseSpeed { get; set; }

        /// <summary>
        /// Gets or sets BLIND_SPOT_SENSOR.
        /// </summary>
        /// <returns>BLIND_SPOT_SENSOR</returns>
        [XmlElement("BLIND_SPOT_SENSOR")]
        public string BlindSpotSensor { get; set; }

        /// <summary>
        /// Gets or sets PARKING_SENSOR.
        /// </summary>
        /// <returns>PARKING_SENSOR</returns>
        [XmlElement("PARKING_SENSOR")]
        public string ParkingSensor { get; set; }
        /// <summary>
        /// Gets or sets the Snow thickness
        /// </summary>
        [XmlElement("SNOW_THICKNESS")]
        public string SnowThickness { get; set; }

        /// <summary>
        /// Gets or sets The CHAIN
        /// </summary>
        [XmlElement("CHAINS")]
        public string Chains { get; set; }

        /// <summary>
        /// Gets or sets Inclinometer.
        /// </summary>
        /// <returns>Inclinometer</returns>
        [XmlElement("INCLINOMETER")]
        public string Inclinometer { get; set; }

        /// <summary>
        /// Gets or sets BreathalyzerLevel.
        /// </summary>
        /// <returns>BreathalyzerLevel</returns>
        [XmlElement("BREATHALYZER_LEVEL")]
        public string BreathalyzerLevel { get; set; }

        /// <summary>
        /// Gets or sets TirednessLevel.
        /// </summary>
        /// <returns>TirednessLevel</returns>
        [XmlElement("TIREDNESS_LEVEL")]
        public string TirednessLevel { get; set; }

        /// <summary>
        /// Gets or sets BRAKE_ASSISTANT
        /// </summary>
        /// <returns>BRAKE_ASSISTANT</returns>
        [XmlElement("BRAKE_ASSISTANT")]
        public string BrakeAssistant { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="TellaDor.ExerciseConfig"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="TellaDor.ExerciseConfig"/>.</returns>
        public override string ToString ()
        {
            // Placeholders run from {0} to {32} and must line up with the argument list by
            // position. If you add a field, append both the placeholder and its argument at the
            // same index. An index beyond the argument count makes string.Format throw
            // FormatException.
            return string.Format ("[ExerciseConfig: SessionID={0}, ExerciseID={1}, ExerciseType={2}, SessionTime={3}, " +
                                  "Scenario={4}, SpawnPoint={5}, Daytime={6}, WeatherType={7}, WeatherIntensity={8}, " +
                                  "WindIntensity={9}, WindDirection={10}, TrafficIntensity={11}, VehicleType={12}, " +
                                  "TransmissionType={13}, ChargeType={14}, PositionCharge={15} LatPositionCharge={16}, " +
                                  "VertPositionCharge={17}, WeightCharge={18}, ABS={19}, ASR={20}, ESP={21}, " +
                                  "ChargeViscosity={22}, SpeedLimiter={23}, CruiseSpeed={24}, BlindSpotSensor={25}, " +
                                  "ParkingSensor={26}, SnowThickness={27}, Chains={28}, Inclinometer={29}, " +
                                  "BreathalyzerLevel={30}, TirednessLevel={31}, BrakeAssistant={32}]",
                                  SessionID, ExerciseID, ExerciseType, SessionTime, Scenario, SpawnPoint, DayTime,
                                  WeatherType, WeatherIntensity, WindIntensity, WindDirection, TrafficIntensity,
                                  VehicleType, TransmissionType, ChargeType, PositionCharge, LateralPositionCharge,
                                  VerticalPositionCharge, WeightCharge, ABS, ASR, ESP, ChargeViscosity, SpeedLimiter,
                                  CruiseSpeed, BlindSpotSensor, ParkingSensor, SnowThickness, Chains, Inclinometer,
                                  BreathalyzerLevel, TirednessLevel, BrakeAssistant);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseConfig"/> class.
        /// </summary>
        public ExerciseConfig ()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TellaDor.ExerciseConfig"/> class.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        public ExerciseConfig (Dictionary<string, string> parameters)
        {
            // Using this constructor, different with the default parameterless, will maintain compatibility with XML
            Scenario = SetParameter ("SCENARIO", parameters);
            // The keys must match the XmlElement names exactly. That way a config built from the
            // dictionary carries the same values as one read from XML.
            SpawnPoint = SetParameter ("SPAWN_POINT", parameters);
            SessionTime = SetParameter ("SESSION_TIME", parameters);
            SnowThickness = SetParameter ("SNOW_THICKNESS", parameters);
            DayTime = SetParameter ("DAYTIME", parameters);
            WindDirection = SetParameter ("WIND_DIRECTION", parameters);
            WindIntensity = SetParameter ("WIND_INTENSITY", parameters);
            WeatherType = SetParameter ("WEATHER_TYPE", parameters);
            WeatherIntensity = SetParameter ("WEATHER_INTENSITY", parameters);
            VehicleType = SetParameter ("VEHICLE_TYPE", parameters); 
            TransmissionType = SetParameter ("TRANSMISSION_TYPE", parameters);
            ABS = SetParameter ("ABS", parameters);
            ASR = SetParameter ("ASR", parameters);
            ESP = SetParameter ("ESP", parameters);
            TC = SetParameter ("TC", parameters);
            SpeedLimiter = SetParameter ("SPEED_LIMITER", parameters);
            CruiseSpeed = SetParameter ("CRUISE_SPEED", parameters);
            BlindSpotSensor = SetParameter ("BLIND_SPOT_SENSOR", parameters);
            ParkingSensor = SetParameter ("PARKING_SENSOR", parameters);
            BrakeAssistant = SetParameter ("BRAKE_ASSISTANT", parameters);
            Chains = SetParameter ("CHAINS", parameters);
            Inclinometer = SetParameter ("INCLINOMETER", parameters);
            BreathalyzerLevel = SetParameter("BREATHALYZER_LEVEL", parameters);
            TirednessLevel = SetParameter("TIREDNESS_LEVEL", parameters);

            // These keys are read the same way as those above. The blank line only groups the
            // charge settings, and order does not matter.
            PositionCharge = SetParameter ("POSITION_CHARGE", parameters);
            LateralPositionCharge = SetParameter ("LAT_POSITION_CHARGE", parameters);
            VerticalPositionCharge = SetParameter ("VERT_POSITION_CHARGE", parameters);
            WeightCharge = SetParameter ("WEIGHT_CHARGE", parameters);
            ChargeViscosity = SetParameter ("CHARGE_VISCOSITY", parameters);
            ChargeType = SetParameter ("CHARGE_TYPE", parameters);
            TrafficIntensity = SetParameter ("TRAFFIC_INTENSITY", parameters);
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="key">Key.</param>
        private string SetParameter (string key, Dictionary<string, string> parameters)
        {
            // A null dictionary throws NullReferenceException on the first lookup, which is the
            // SCENARIO one in the constructor.
            string value;
            // TryGetValue is used so a missing key returns null instead of throwing, as the
            // indexer would with KeyNotFoundException.
            if (!parameters.TryGetValue (key, out value)) {
                return null;
            }

            // A key that is present but mapped to null also returns null, so callers cannot tell
            // it apart from a missing key.
            return value;
        }
    }
}
