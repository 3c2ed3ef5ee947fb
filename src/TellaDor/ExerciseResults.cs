using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor {
    /// <summary>
    /// This class encapsulates the values of the exercise results sent to the Server
    /// </summary>
    public class ExerciseResults {
        /// <summary>
        /// Gets or sets the Fuel consumption
        /// </summary>
        /// <returns>The fuel consumption.</returns>
        [XmlElement("FUEL_CONSUMPTION")]
        public string Fuel { get; set; }

        /// <summary>
        /// Gets or sets the Fuel consumption rate
        /// </summary>
        /// <returns>The fuel consumption rate.</returns>
        [XmlElement("FUEL_RATE")]
        public string FuelRate { get; set; }

        /// <summary>
        /// Gets or sets the accumulated Fuel consumption
        /// </summary>
        /// <returns>The accumulated fuel consumption.</returns>
        [XmlElement("ACCUMULATED_CONSUMPTION")]
        public string AccumulatedConsumption { get; set; }

        /// <summary>
        /// Gets or sets the speed
        /// </summary>
        /// <returns>The speed.</returns>
        [XmlElement("SPEED")]
        public string Speed { get; set; }

        /// <summary>
        /// Gets or sets the driving time
        /// </summary>
        /// <returns>Driving time.</returns>
        [XmlElement("DRIVING_TIME")]
        public string DrivingTime { get; set; }

        /// <summary>
        /// Gets or sets the distance traveled
        /// </summary>
        /// <returns>Distance traveled.</returns>
        [XmlElement("DISTANCE_TRAVELED")]
        public string DistanceTraveled { get; set; }

        /// <summary>
        /// Gets or sets the emissions
        /// </summary>
        /// <returns>Emissions.</returns>
        [XmlElement("EMISSIONS")]
        public string Emissions { get; set; }

        /// <summary>
        /// Gets or sets the Snow VOL
        /// </summary>
        /// <returns>The snow vol.</returns>
        [XmlElement("SNOW_VOL")]
        public string SnowVol { get; set; }

        /// <summary>
        /// Gets or sets the Range
        /// </summary>
        /// <returns>The range.</returns>
        [XmlElement("RANGE")]
        public string Range { get; set; }

        /// <summary>
        /// Gets or sets the clutch time
        /// </summary>
        /// <returns>Clutch time.</returns>
        [XmlElement("CLUTCH_TIME")]
        public string ClutchTime { get; set; }

        /// <summary>
        /// Gets or sets the brake time
        /// </summary>
        /// <returns>Brake time.</returns>
        [XmlElement("BRAKE_TIME")]
        public string BrakeTime { get; set; }

        /// <summary>
        /// Gets or sets the gas time
        /// </summary>
        /// <returns>Gas time.</returns>
        [XmlElement("GAS_TIME")]
        public string GasTime { get; set; }

        /// <summary>
        /// Gets or sets the handbrake time
        /// </summary>
        /// <returns>Handbrake time.</returns>
        [XmlElement("HANDBRAKE_TIME")]
        public string HandbrakeTime { get; set; }

        /// <summary>
        /// Gets or sets the inching pedal time
        /// </summary>
        /// <returns>Inching pedal time.</returns>
        [XmlElement("INCHING_PEDAL_TIME")]
        public string InchingPedalTime { get; set; }

        /// <summary>
        /// Gets or sets the deadman pedal time
        /// </summary>
        /// <returns>Deadman pedal time.</returns>
        [XmlElement("DEADMAN_PEDAL_TIME")]
        public string DeadmanPedalTime { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear -3
        /// </summary>
        /// <returns>time spent on gear -3</returns>
        [XmlElement("GEAR_BACK_3_TIME")]
        public string GearTimeB3 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear -2
        /// </summary>
        /// <returns>time spent on gear -2</returns>
        [XmlElement("GEAR_BACK_2_TIME")]
        public string GearTimeB2 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear -1
        /// </summary>
        /// <returns>time spent on gear -1</returns>
        [XmlElement("GEAR_BACK_1_TIME")]
        public string GearTimeB1 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 0
        /// </summary>
        /// <returns>time spent on gear 0</returns>
        [XmlElement("GEAR_0_TIME")]
        public string GearTime0 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 1
        /// </summary>
        /// <returns>time spent on gear 1</returns>
        [XmlElement("GEAR_1_TIME")]
        public string GearTime1 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 2
        /// </summary>
        /// <returns>time spent on gear 2</returns>
        [XmlElement("GEAR_2_TIME")]
        public string GearTime2 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 3
        /// </summary>
        /// <returns>time spent on gear 3</returns>
        [XmlElement("GEAR_3_TIME")]
        public string GearTime3 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 4
        /// </summary>
        /// <returns>time spent on gear 4</returns>
        [XmlElement("GEAR_4_TIME")]
        public string GearTime4 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 5
        /// </summary>
        /// <returns>time spent on gear 5</returns>
        [XmlElement("GEAR_5_TIME")]
        public string GearTime5 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 6
        /// </summary>
        /// <returns>time spent on gear 6</returns>
        [XmlElement("GEAR_6_TIME")]
        public string GearTime6 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 7
        /// </summary>
        /// <returns>time spent on gear 7</returns>
        [XmlElement("GEAR_7_TIME")]
        public string GearTime7 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 8
        /// </summary>
        /// <returns>time spent on gear 8</returns>
        [XmlElement("GEAR_8_TIME")]
        public string GearTime8 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 9
        /// </summary>
        /// <returns>time spent on gear 9</returns>
        [XmlElement("GEAR_9_TIME")]
        public string GearTime9 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 10
        /// </summary>
        /// <returns>time spent on gear 10</returns>
        [XmlElement("GEAR_10_TIME")]
        public string GearTime10 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 11
        /// </summary>
        /// <returns>time spent on gear 11</returns>
        [XmlElement("GEAR_11_TIME")]
        public string GearTime11 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 12
        /// </summary>
        /// <returns>time spent on gear 12</returns>
        [XmlElement("GEAR_12_TIME")]
        public string GearTime12 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 13
        /// </summary>
        /// <returns>time spent on gear 13</returns>
        [XmlElement("GEAR_13_TIME")]
        public string GearTime13 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 14
        /// </summary>
        /// <returns>time spent on gear 14</returns>
        [XmlElement("GEAR_14_TIME")]
        public string GearTime14 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 15
        /// </summary>
        /// <returns>time spent on gear 15</returns>
        [XmlElement("GEAR_15_TIME")]
        public string GearTime15 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 16
        /// </summary>
        /// <returns>time spent on gear 16</returns>
        [XmlElement("GEAR_16_TIME")]
        public string GearTime16 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 17
        /// </summary>
        /// <returns>time spent on gear 17</returns>
        [XmlElement("GEAR_17_TIME")]
        public string GearTime17 { get; set; }

        /// <summary>
        /// Gets or sets the time spent on gear 18
        /// </summary>
        /// <returns>time spent on gear 18</returns>
        [XmlElement("GEAR_18_TIME")]
        public string GearTime18 { get; set; }

        /// <summary>
        /// Gets or sets the number of gear shifts
        /// </summary>
        /// <returns>The gears.</returns>
        [XmlElement("GEARSHIFTS")]
        public string Gears { get; set; }

        /// <summary>
        /// Gets or sets the Wrong gear shifts
        /// </summary>
        /// <returns>The wrong gear shifts.</returns>
        [XmlElement("WRONG_GEARSHIFTS")]
        public string WrongGearShifts { get; set; }

        /// <summary>
        /// Gets or sets the clutches
        /// </summary>
        /// <returns>The clutches.</returns>
        [XmlElement("CLUTCHES")]
        public string Clutches { get; set; }

        /// <summary>
        /// Gets or sets the Sand_Gro
        /// </summary>
        /// <returns>The sand gro.</returns>
        [XmlElement("SAND_GRO")]
        public string SandGro { get; set; }

        /// <summary>
        /// Gets or sets the Sand_Dum
        /// </summary>
        /// <returns>The sand dum.</returns>
        [XmlElement("SAND_DUM")]
        public string SandDum { get; set; }

        /// <summary>
        /// Gets or sets the Rock_Gro
        /// </summary>
        /// <returns>The rock gro.</returns>
        [XmlElement("ROCK_GRO")]
        public string RockGro { get; set; }

        /// <summary>
        /// Gets or sets the Rock_Dum
        /// </summary>
        /// <returns>rock dum</returns>
        [XmlElement("ROCK_DUM")]
        public string RockDum { get; set; }

        /// <summary>
        /// Gets or sets the Mat_Cru
        /// </summary>
        /// <returns>mat cru</returns>
        [XmlElement("MAT_CRU")]
        public string MatCru { get; set; }

        /// <summary>
        /// Gets or sets the Max_Rolling
        /// </summary>
        /// <returns>max rolling</returns>
        [XmlElement("MAX_ROLLING")]
        public string MaxRolling { get; set; }

        /// <summary>
        /// Gets or sets the Max_Pitching
        /// </summary>
        /// <returns>max pitching</returns>
        [XmlElement("MAX_PITCHING")]
        public string MaxPitching { get; set; }

        /// <summary>
        /// Gets or sets the Cargos_Moved
        /// </summary>
        /// <returns>Cargos Moved</returns>
        [XmlElement("CARGOS_MOVED")]
        public string CargosMoved { get; set; }

        /// <summary>
        /// Gets or sets the displacement of cargo on axis y
        /// </summary>
        /// <returns>The Y displacement of cargo</returns>
        [XmlElement("LIFT_DISPLACEMENT")]
        public string LiftDisplacement { get; set; }

        /// <summary>
        /// Gets or sets the wheel euler angle
        /// </summary>
        /// <returns>The wheel euler angle</returns>
        [XmlElement("WHEEL_ANGLE")]
        public string WheelEulerAngle { get; set; }
        
         /// <summary>
         /// Gets or sets the force when in collision with an object
         /// </summary>
         /// <returns>Collision acceleration</returns>
        [XmlElement("COL_ACCEL")]
        public string CollisionAccelerationAverage { get; set; }

        /// <summary>
        /// Gets or sets CRUISE_CONTROL_SPEED
        /// </summary>
        /// <returns>the setted cruise control speed</returns>
        [XmlElement("CRUISE_CONTROL_SPEED")]
        public string CruiseControlSpeed { get; set; }

        /// <summary>
        /// Gets or sets the Engine_IDLE
        /// </summary>
        [XmlElement("ENGINE_IDLE")]
        public string EngineIdle { get; set; }

        /// <summary>
        /// Gets or sets the Engine_Inertia
        /// </summary>
        /// <returns>The engine inertia.</returns>
        [XmlElement("ENGINE_INERTIA")]
        public string EngineInertia { get; set; }

        /// <summary>
        /// Gets or sets the eventos del ejercicio
        /// </summary>        
        // retorna la lista de eventos
        [XmlArray("EVENTS")]
        [XmlArrayItem("EVENT")]
        public List<EventHistory> events;

        /// <summary>
        /// Gets or sets the infracciones del ejercicio
        /// </summary>        
        // retorna la lista de infracciones
        [XmlArray("INFRACTION_ERRORS")]
        [XmlArrayItem("INFRACTION_ERROR")]
        public List<HistoryLog> infractions;

        /// <summary>
        /// Gets or sets the goals del ejercicio
        /// </summary>        
        // retorna la lista de goals
        [XmlArray("GOALS")]
        [XmlArrayItem("GOAL")]
        public List<Goal> goals;

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="TellaDor.ExerciseResults"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="TellaDor.ExerciseResults"/>.</returns>
        public override string ToString ()
        {
            // Placeholders run from {0} to {46} and map by position onto the argument list. If you
            // add a value, put its placeholder and its argument at the same index, or
            // string.Format throws FormatException.
            return string.Format("ExerciseConfig: FuelConsumption={0}, FuelRate={1}, AccumulatedConsumption={2}, Speed={3}, DrivingTime={4}, DistanceTraveled={5}, Emissions={6}, SnowVol={7}, Range={8}, ClutchTime={9}, GearTimeB3={10}, GearTimeB2={11}, GearTimeB1={12}, GearTime0={13}, GearTime1={14}, GearTime2={15}, GearTime3={16}, GearTime4={17}, GearTime5={18}, GearTime6={19}, GearTime7={20}, GearTime8={21}, GearTime9={22}, GearTime10={23}, GearTime11={24}, GearTime12={25}, GearTime13={26}, GearTime14={27}, GearTime15={28}, GearTime16={29}, GearTime17={30}, GearTime18={31},WrongGearShifts={32}, Clutches={33}, SandGro={34}, SandDum={35}, RockGro={36}, RockDum={37}, MatCru={38}, MaxRolling={39}, MaxPitching={40}, CruiseControlSpeed={41}, EngineIdle={42}, EngineInertia={43}, events={44}, infractions={45}, goals={46}",
                                  Fuel, FuelRate, AccumulatedConsumption, Speed, DrivingTime, DistanceTraveled, Emissions, SnowVol, Range, ClutchTime, GearTimeB3, GearTimeB2, GearTimeB1, GearTime0, GearTime1, GearTime2, GearTime3, GearTime4, GearTime5, GearTime6, GearTime7, GearTime8, GearTime9, GearTime10, GearTime11, GearTime12, GearTime13, GearTime14, GearTime15, GearTime16, GearTime17, GearTime18, WrongGearShifts, Clutches, SandGro, SandDum, RockGro, RockDum, MatCru, MaxRolling, MaxPitching, CruiseControlSpeed, EngineIdle, EngineInertia, (events != null? string.Join(",", events.ToArray().Select(x => x.ToString()).ToArray()): string.Empty), (infractions != null? string.Join(",", infractions.ToArray().Select(x => x.ToString()).ToArray()): string.Empty), (goals != null? string.Join(",", goals.ToArray().Select(x => x.ToString()).ToArray()): string.Empty));
        }
    }        
}
