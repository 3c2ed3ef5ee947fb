/*
 * Holds the identifiers the audio code uses for sound banks, events, states, switches, auxiliary
 * buses, parameters and auxiliary sends. Each kind sits in its own nested static class, so callers
 * write a path such as AudioConstants.Event.Horn_On instead of a string literal. Every entry is a
 * public static field built once by its initializer from a name string, a name plus a group
 * string, or, for the two auxiliary sends, a number. The class has no methods, so nothing has to
 * be called in any order. The fields are not readonly, so they act as process-wide shared state:
 * assigning one changes what every later reader gets.
 */
using AK.Wwise.AudioMetadata;
using Core.Audio;
using Evterio;
using UnityEngine;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// No field in this class or its nested classes depends on another, so the textual order of the
    /// initializers has no effect on the values. Because none is readonly, code anywhere in the
    /// program can reassign an entry. A new entry must follow the same pattern: public static,
    /// built with the constructor form that matches its neighbours.
    /// </summary>
    public static class AudioConstants
    {
        #region Banks

        /// <summary>
        /// Bank identifiers, each an AudioBankId built from one name string. The string, not the
        /// field name, is what the object carries, so renaming a field here leaves the bank it
        /// refers to unchanged.
        /// </summary>
        public static class Bank
        {
            /// <summary>
            /// For each entry in this class the field name and the string are identical, so a bank
            /// name seen in the audio project can be looked up here by its exact spelling.
            /// </summary>
            public static AudioBankId SMP = new AudioBankId("SMP");
            public static AudioBankId SMBSoundBank = new AudioBankId("SMBSoundBank");
            public static AudioBankId MAIN_MQ = new AudioBankId("MAIN_MQ");

            /// <summary>
            /// The blank line before this group only splits the list visually; these entries are
            /// built the same way as the ones above.
            /// </summary>
            public static AudioBankId Lift = new AudioBankId("Lift");
            public static AudioBankId SMC4WD = new AudioBankId("SMC4WD");
            public static AudioBankId GLP = new AudioBankId("GLP");
            /// <summary>
            /// Bank.None, Event.None, Parameters.None and AuxiliarySends.None all hold the string
            /// "None", but they are separate objects of three different types and cannot stand in
            /// for one another.
            /// </summary>
            public static AudioBankId None = new AudioBankId("None");
            public static AudioBankId PSA = new AudioBankId("PSA");
        }

        #endregion
        
        #region Events

        /// <summary>
        /// Event identifiers, each an AudioID built from a single string. Most fields carry their
        /// own name as the string, and many come in _On/_Off or _In pairs. The Electric_Fork,
        /// Fork_Movement_Fwd/Back and ElectricEngine entries further down are exceptions whose
        /// strings differ from their field names.
        /// </summary>
        public static class Event
        {
            /// <summary>
            /// Drop_Earth_Off and Drop_Earth_On are two separate ids. The code here keeps nothing
            /// that tracks which of a pair was used last, so any such bookkeeping rests with the
            /// callers.
            /// </summary>
            public static AudioID Drop_Earth_Off = new AudioID("Drop_Earth_Off");
            public static AudioID Drop_Earth_On = new AudioID("Drop_Earth_On");
            public static AudioID Error = new AudioID("Error");
            public static AudioID Rolling_Off = new AudioID("Rolling_Off");
            public static AudioID Rolling_On = new AudioID("Rolling_On");
            /// <summary>
            /// The Sholve and Arm pull/push ids are listed next to one stop id, SholveArm_Stop. The
            /// strings keep the spelling "Sholve" exactly, and it must be matched as written.
            /// </summary>
            public static AudioID Sholve_On_Pull = new AudioID("Sholve_On_Pull");
            public static AudioID Sholve_On_Push = new AudioID("Sholve_On_Push");
            public static AudioID Arm_Pull_On = new AudioID("Arm_Pull_On");
            public static AudioID Arm_Push_On = new AudioID("Arm_Push_On");
            public static AudioID SholveArm_Stop = new AudioID("SholveArm_Stop");
            /// <summary>
            /// Calado, Contacto, Encendido_In and Encendido_On carry their names unchanged as
            /// strings. Any rename of these fields must keep the string literal as it is.
            /// </summary>
            public static AudioID Calado = new AudioID("Calado");
            /// <summary>
            /// Collision_Hard, Collision_Low, Collision_Mid and Collision_Cone sit alongside a
            /// plain Collision id further down; all five are distinct strings.
            /// </summary>
            public static AudioID Collision_Hard = new AudioID("Collision_Hard");
            public static AudioID Collision_Low = new AudioID("Collision_Low");
            public static AudioID Collision_Mid = new AudioID("Collision_Mid");
            public static AudioID Collision_Cone = new AudioID("Collision_Cone");
            public static AudioID Contacto = new AudioID("Contacto");
            public static AudioID Encendido_In = new AudioID("Encendido_In");
            public static AudioID Encendido_On = new AudioID("Encendido_On");
            public static AudioID Horn_Off = new AudioID("Horn_Off");
            public static AudioID Horn_On = new AudioID("Horn_On");
            /// <summary>
            /// Horn2 has no _On/_Off partner, unlike Horn_On and Horn_Off just above it.
            /// </summary>
            public static AudioID Horn2 = new AudioID("Horn2");
            public static AudioID Indicadores_Off = new AudioID("Indicadores_Off");
            public static AudioID Indicadores_On = new AudioID("Indicadores_On");
            public static AudioID Lightning = new AudioID("Lightning");
            public static AudioID Marcha_In = new AudioID("Marcha_In");
            public static AudioID Motor_Off = new AudioID("Motor_Off");
            public static AudioID On_Surface_Wind = new AudioID("On_Surface_Wind");
            public static AudioID Piloto_Error = new AudioID("Piloto_Error");
            public static AudioID Skid_Off = new AudioID("Skid_Off");
            public static AudioID Skid_On = new AudioID("Skid_On");
            public static AudioID Weather_On = new AudioID("Weather_On");
            public static AudioID Weather_Off = new AudioID("Weather_Off");
            /// <summary>
            /// Collision is listed apart from the Collision_Hard/Low/Mid/Cone group above and
            /// carries just the string "Collision".
            /// </summary>
            public static AudioID Collision = new AudioID("Collision");
            /// <summary>
            /// Each Fork_Movement direction has a twin whose string is the same name with "_Stop"
            /// appended. For example Fork_Movement_L pairs with Fork_Movement_L_Stop
            /// ("Fork_Movement_L_Stop"). Adding a new direction means adding both entries.
            /// </summary>
            public static AudioID Fork_Movement_DOWN = new AudioID("Fork_Movement_DOWN");
            public static AudioID Fork_Movement_DOWN_Stop = new AudioID("Fork_Movement_DOWN_Stop");
            public static AudioID Fork_Movement_L = new AudioID("Fork_Movement_L");
            public static AudioID Fork_Movement_L_Stop = new AudioID("Fork_Movement_L_Stop");
            public static AudioID Fork_Movement_Pitch_DOWN = new AudioID("Fork_Movement_Pitch_DOWN");
            public static AudioID Fork_Movement_Pitch_DOWN_Stop = new AudioID("Fork_Movement_Pitch_DOWN_Stop");
            public static AudioID Fork_Movement_Pitch_UP = new AudioID("Fork_Movement_Pitch_UP");
            public static AudioID Fork_Movement_Pitch_UP_Stop = new AudioID("Fork_Movement_Pitch_UP_Stop");
            public static AudioID Fork_Movement_R = new AudioID("Fork_Movement_R");
            public static AudioID Fork_Movement_R_Stop = new AudioID("Fork_Movement_R_Stop");
            public static AudioID Fork_Movement_UP = new AudioID("Fork_Movement_UP");
            public static AudioID Fork_Movement_UP_Stop = new AudioID("Fork_Movement_UP_Stop");
            public static AudioID Fork_Slide_Off = new AudioID("Fork_Slide_Off");
            public static AudioID Fork_Slide_On = new AudioID("Fork_Slide_On");
            public static AudioID Hit_Fork = new AudioID("Hit_Fork");
            public static AudioID Blind_Sensor_Off = new AudioID("Blind_Sensor_Off");
            public static AudioID Blind_Sensor_On = new AudioID("Blind_Sensor_On");
            public static AudioID Joint_In = new AudioID("Joint_In");
            public static AudioID Joint_Out = new AudioID("Joint_Out");
            public static AudioID Motor_In = new AudioID("Motor_In");
            public static AudioID Motor_On = new AudioID("Motor_On");
            public static AudioID Motor_Stop = new AudioID("Motor_Stop");
            public static AudioID Snowplough_Off = new AudioID("Snowplough_Off");
            public static AudioID Snowplough_On = new AudioID("Snowplough_On");
            /// <summary>
            /// Camera, Rpm, Skid_Direction, Velocity and MasterVolume also exist in Parameters with
            /// identical strings. They are still separate AudioID objects, one per class, so the
            /// two cannot be assumed to be the same reference.
            /// </summary>
            public static AudioID Camera = new AudioID("Camera");
            public static AudioID Rpm = new AudioID("Rpm");
            public static AudioID Skid_Direction = new AudioID("Skid_Direction");
            public static AudioID Velocity = new AudioID("Velocity");
            public static AudioID MasterVolume = new AudioID("MasterVolume");
            public static AudioID Fork_On = new AudioID("Fork_On");
            public static AudioID Fork_Off = new AudioID("Fork_Off");
            public static AudioID Still_Fork_On = new AudioID("Still_Fork_On");
            public static AudioID Still_Fork_Off = new AudioID("Still_Fork_Off");
            /// <summary>
            /// Lift_Back and the Lift_Motor_* ids are event entries with the "Lift" prefix. The
            /// bank named "Lift" in Bank is a different type and a different object.
            /// </summary>
            public static AudioID Lift_Back = new AudioID("Lift_Back");
            public static AudioID Lift_Motor_In = new AudioID("Lift_Motor_In");
            public static AudioID Lift_Motor_Off = new AudioID("Lift_Motor_Off");
            public static AudioID Lift_Motor_On = new AudioID("Lift_Motor_On");
            public static AudioID Amb_Off = new AudioID("Amb_Off");
            public static AudioID Amb_On = new AudioID("Amb_On");
            public static AudioID Reverse_Off = new AudioID("Reverse_Off");
            public static AudioID Reverse_On = new AudioID("Reverse_On");
            public static AudioID Sholve_In_On = new AudioID("Sholve_In_On");
            public static AudioID Sholve_InOut_Off = new AudioID("Sholve_InOut_Off");
            /// <summary>
            /// Chain_On/Chain_Off and Chains_On/Chains_Off (a few lines down) are two distinct
            /// string pairs that differ by one letter. Picking the wrong field sends a different
            /// id.
            /// </summary>
            public static AudioID Chain_On = new AudioID("Chain_On");
            public static AudioID Chain_Off = new AudioID("Chain_Off");
            public static AudioID CarRidging_Off = new AudioID("CarRidging_Off");
            public static AudioID CarRidging_On = new AudioID("CarRidging_On");
            public static AudioID CarWading_Off = new AudioID("CarWading_Off");
            public static AudioID CarWading_On = new AudioID("CarWading_On");
            public static AudioID Blowout = new AudioID("Blowout");
            public static AudioID Blowout_Off = new AudioID("Blowout_Off");
            /// <summary>
            /// See Chain_On above: these carry the plural "Chains" strings.
            /// </summary>
            public static AudioID Chains_On = new AudioID("Chains_On");
            public static AudioID Chains_Off = new AudioID("Chains_Off");
            public static AudioID Stabilizer_Off = new AudioID("Stabilizer_Off");
            public static AudioID Stabilizer_On = new AudioID("Stabilizer_On");
            public static AudioID Belt_Off = new AudioID("Belt_Off");
            public static AudioID Belt_On = new AudioID("Belt_On");
            public static AudioID Intermittent_Off = new AudioID("Intermittent_Off");
            public static AudioID Intermittent_On = new AudioID("Intermittent_On");
            public static AudioID Movement = new AudioID("Movement");
            public static AudioID Sensor_Park_Off = new AudioID("Sensor_Park_Off");
            public static AudioID Sensor_Park_On = new AudioID("Sensor_Park_On");
            public static AudioID Wiper_Washer_Off = new AudioID("Wiper_Washer_Off");
            public static AudioID Wiper_Washer_On = new AudioID("Wiper_Washer_On");
            public static AudioID Air_Brake = new AudioID("Air_Brake");
            public static AudioID Gear = new AudioID("Gear");
            public static AudioID Retarder_Off = new AudioID("Retarder_Off");
            public static AudioID Retarder_On = new AudioID("Retarder_On");
            /// <summary>
            /// The *_Entities ids (Car, Bus, Byke, Moto, Van, Train) are one string each, spelled
            /// exactly as the field names, including "Byke".
            /// </summary>
            public static AudioID Car_Entities = new AudioID("Car_Entities");
            public static AudioID Bus_Close_Door = new AudioID("Bus_Close_Door");
            public static AudioID Bus_Open_Door = new AudioID("Bus_Open_Door");
            public static AudioID Bus_Stop_Bell = new AudioID("Bus_Stop_Bell");
            public static AudioID Wind_Off = new AudioID("Wind_Off");
            public static AudioID Wind_On = new AudioID("Wind_On");
            public static AudioID Gear_Grinds = new AudioID("Gear_Grinds");
            public static AudioID Motor_Out = new AudioID("Motor_Out");
            public static AudioID Siren_Off = new AudioID("Siren_Off");
            public static AudioID Siren_On = new AudioID("Siren_On");
            public static AudioID Bus_Entities = new AudioID("Bus_Entities");
            public static AudioID Byke_Entities = new AudioID("Byke_Entities");
            public static AudioID Moto_Entities = new AudioID("Moto_Entities");
            public static AudioID Van_Entities = new AudioID("Van_Entities");
            /// <summary>
            /// The _4x4 motor ids are separate strings from Motor_In, Motor_Off and Motor_On above;
            /// the suffix is part of the string.
            /// </summary>
            public static AudioID Motor_In_4x4 = new AudioID("Motor_In_4x4");
            public static AudioID Motor_Off_4x4 = new AudioID("Motor_Off_4x4");
            public static AudioID Motor_On_4x4 = new AudioID("Motor_On_4x4");
            public static AudioID Speedlimitwarning = new AudioID("Speedlimitwarning");
            public static AudioID Cough = new AudioID("Cough");
            public static AudioID Crowd_Bus_In = new AudioID("Crowd_Bus_In");
            public static AudioID Crowd_Shock = new AudioID("Crowd_Shock");
            public static AudioID Crowd_Stop = new AudioID("Crowd_Stop");
            public static AudioID Entrance_Ramp = new AudioID("Entrance_Ramp");
            public static AudioID Entrance_Ramp_Off = new AudioID("Entrance_Ramp_Off");
            /// <summary>
            /// Footsteps here is an event id. The Footsteps group in Switch and AuxBus holds the
            /// Man1..Woman2 members, which are AudioGroupID values, not this AudioID.
            /// </summary>
            public static AudioID Footsteps = new AudioID("Footsteps");
            public static AudioID Friction_Ramp = new AudioID("Friction_Ramp");
            public static AudioID Friction_Ramp_Off = new AudioID("Friction_Ramp_Off");
            public static AudioID In_Ramp = new AudioID("In_Ramp");
            public static AudioID Movement_Bus = new AudioID("Movement_Bus");
            public static AudioID Movement_People = new AudioID("Movement_People");
            public static AudioID Telephone = new AudioID("Telephone");
            public static AudioID Ticket_Validation = new AudioID("Ticket_Validation");
            public static AudioID Movement_Truck = new AudioID("Movement_Truck");
            public static AudioID Crossing_Train = new AudioID("Crossing_Train");
            public static AudioID Crossing_Train_Off = new AudioID("Crossing_Train_Off");
            public static AudioID Train_Entities = new AudioID("Train_Entities");
            public static AudioID Train_Horn = new AudioID("Train_Horn");
            public static AudioID Train_Horn_Off = new AudioID("Train_Horn_Off");
            public static AudioID Interior_Velocity = new AudioID("Interior_Velocity");
            public static AudioID Interior_Velocity_Off = new AudioID("Interior_Velocity_Off");
            /// <summary>
            /// The Forest, Grind, River, Test and Waterfall On/Off pairs follow the same pattern:
            /// field name equals string, one _Off and one _On per name.
            /// </summary>
            public static AudioID Forest_Off = new AudioID("Forest_Off");
            public static AudioID Forest_On = new AudioID("Forest_On");
            public static AudioID Grind_Off = new AudioID("Grind_Off");
            public static AudioID Grind_On = new AudioID("Grind_On");
            public static AudioID River_Off = new AudioID("River_Off");
            public static AudioID River_On = new AudioID("River_On");
            public static AudioID Test_Off = new AudioID("Test_Off");
            public static AudioID Test_On = new AudioID("Test_On");
            public static AudioID Waterfall_Off = new AudioID("Waterfall_Off");
            public static AudioID Waterfall_On = new AudioID("Waterfall_On");
            /// <summary>
            /// The T_Lights_On/Off strings use "T_Lights", while the Switch group for the same
            /// lights is named "Traffic_Lights". These strings do not share a prefix.
            /// </summary>
            public static AudioID T_Lights_Off = new AudioID("T_Lights_Off");
            public static AudioID T_Lights_On = new AudioID("T_Lights_On");

            /// <summary>
            /// Event.None holds "None", the same text as the other None entries noted in Bank, but
            /// it is its own AudioID object.
            /// </summary>
            public static AudioID None = new AudioID("None");
            /// <summary>
            /// Amb1_On, Amb2_On and Amb3_On have no _Off entries of their own; only Amb_Off exists
            /// above.
            /// </summary>
            public static AudioID Amb1_On = new AudioID("Amb1_On");
            public static AudioID Amb2_On = new AudioID("Amb2_On");
            public static AudioID Amb3_On = new AudioID("Amb3_On");
            public static AudioID Movement_Off = new AudioID("Movement_Off");
            public static AudioID Movement_On = new AudioID("Movement_On");
            public static AudioID Aquaplaning = new AudioID("Aquaplaning");
            /// <summary>
            /// From here the field names stop matching their strings. For example
            /// Electric_Fork_Movement_DOWN carries "Fork_Down" and Electric_Fork_Movement_L carries
            /// "Movement_L". When adding or searching, use the string in the constructor, not the
            /// field name.
            /// </summary>
            public static AudioID Electric_Fork_Movement_DOWN = new AudioID("Fork_Down");
            public static AudioID Electric_Fork_Movement_DOWN_Stop = new AudioID("Fork_Down_Stop");
            public static AudioID Electric_Fork_Movement_L = new AudioID("Movement_L");
            public static AudioID Electric_Fork_Movement_L_Stop = new AudioID("Movement_L_Stop");
            /// <summary>
            /// Electric_Fork_Movement_Pitch_DOWN carries "Fork_Down", the same string as
            /// Electric_Fork_Movement_DOWN, and its Stop twin matches too. Both fields therefore
            /// send identical ids. By contrast Pitch_UP ("Fork_Up") and UP ("Elevacion") differ.
            /// </summary>
            public static AudioID Electric_Fork_Movement_Pitch_DOWN = new AudioID("Fork_Down");
            public static AudioID Electric_Fork_Movement_Pitch_DOWN_Stop = new AudioID("Fork_Down_Stop");
            public static AudioID Electric_Fork_Movement_Pitch_UP = new AudioID("Fork_Up");
            public static AudioID Electric_Fork_Movement_Pitch_UP_Stop = new AudioID("Fork_Up_Stop");
            public static AudioID Electric_Fork_Movement_R = new AudioID("Movement_R");
            public static AudioID Electric_Fork_Movement_R_Stop = new AudioID("Movement_R_Stop");
            /// <summary>
            /// Electric_Fork_Movement_UP carries "Elevacion" and its Stop twin "Elevacion_Stop", so
            /// a search for "Fork_Up" will not find them.
            /// </summary>
            public static AudioID Electric_Fork_Movement_UP = new AudioID("Elevacion");
            public static AudioID Electric_Fork_Movement_UP_Stop = new AudioID("Elevacion_Stop");
            /// <summary>
            /// Fork_Movement_Fwd carries the string "Fork_Foward" spelled as written, and
            /// Fork_Movement_Back carries "Fork_Back". Each has a _Stop twin built by appending
            /// "_Stop".
            /// </summary>
            public static AudioID Fork_Movement_Fwd = new AudioID("Fork_Foward");
            public static AudioID Fork_Movement_Fwd_Stop = new AudioID("Fork_Foward_Stop");
            public static AudioID Fork_Movement_Back = new AudioID("Fork_Back");
            public static AudioID Fork_Movement_Back_Stop = new AudioID("Fork_Back_Stop");
            /// <summary>
            /// ElectricEngine_On and ElectricEngine_Off carry "Motor_Electric_On" and
            /// "Motor_Electric_Off", not their field names.
            /// </summary>
            public static AudioID ElectricEngine_On = new AudioID("Motor_Electric_On");
            public static AudioID ElectricEngine_Off = new AudioID("Motor_Electric_Off");
            public static AudioID PoliceSiren = new AudioID("PoliceSiren");
            public static AudioID Blind_Off = new AudioID("Blind_Off");
            public static AudioID Blind_On = new AudioID("Blind_On");
            public static AudioID Interior_Off = new AudioID("Interior_Off");
            public static AudioID Interior_On = new AudioID("Interior_On");
            public static AudioID Motor_Contact = new AudioID("Motor_Contact");
            /// <summary>
            /// These two use a Play_/Stop_ prefix on one shared name instead of the _On/_Off suffix
            /// used by most pairs in this class.
            /// </summary>
            public static AudioID Play_FiveDotOneTest = new AudioID("Play_FiveDotOneTest");
            public static AudioID Stop_FiveDotOneTest = new AudioID("Stop_FiveDotOneTest");
        }

        #endregion

        #region States

        /// <summary>
        /// State identifiers, each an AudioGroupID. Single-argument entries carry one name.
        /// Two-argument entries carry a member name first and the family name second, e.g.
        /// Retarder_Position3 is ("Position3", "Retarder"). The field name is family then member,
        /// the reverse of the argument order.
        /// </summary>
        public static class State
        {
            /// <summary>
            /// These three are built from one string each, so unlike the Retarder, Tunnel and
            /// Door_Bus entries they carry no separate family name. "Skid_Off" and "Skid_On" also
            /// appear as Event strings and as a Switch family name, but those are other objects.
            /// </summary>
            public static AudioGroupID Skid_None = new AudioGroupID("Skid_None");
            public static AudioGroupID Skid_Off = new AudioGroupID("Skid_Off");
            public static AudioGroupID Skid_On = new AudioGroupID("Skid_On");
            /// <summary>
            /// The Retarder family has seven members: None and Position0 through Position5. A new
            /// position must repeat "Retarder" as the second argument exactly, or it lands in a
            /// different family.
            /// </summary>
            public static AudioGroupID Retarder_None = new AudioGroupID("None", "Retarder");
            public static AudioGroupID Retarder_Position0 = new AudioGroupID("Position0", "Retarder");
            public static AudioGroupID Retarder_Position1 = new AudioGroupID("Position1", "Retarder");
            public static AudioGroupID Retarder_Position2 = new AudioGroupID("Position2", "Retarder");
            public static AudioGroupID Retarder_Position3 = new AudioGroupID("Position3", "Retarder");
            public static AudioGroupID Retarder_Position4 = new AudioGroupID("Position4", "Retarder");
            public static AudioGroupID Retarder_Position5 = new AudioGroupID("Position5", "Retarder");
            /// <summary>
            /// The Tunnel family has three members, In, None and Out, with "Tunnel" as the shared
            /// second argument.
            /// </summary>
            public static AudioGroupID Tunnel_In = new AudioGroupID("In", "Tunnel");
            public static AudioGroupID Tunnel_None = new AudioGroupID("None", "Tunnel");
            public static AudioGroupID Tunnel_Out = new AudioGroupID("Out", "Tunnel");
            /// <summary>
            /// The Door_Bus family mirrors Tunnel: Close, None and Open, with "Door_Bus" as the
            /// second argument.
            /// </summary>
            public static AudioGroupID Door_Bus_Close = new AudioGroupID("Close", "Door_Bus");
            public static AudioGroupID Door_Bus_None = new AudioGroupID("None", "Door_Bus");
            public static AudioGroupID Door_Bus_Open = new AudioGroupID("Open", "Door_Bus");

            /// <summary>
            /// None_ ends in an underscore and uses the single-argument form. It is neither
            /// Retarder_None, Tunnel_None nor Door_Bus_None, which all pair "None" with a family.
            /// </summary>
            public static AudioGroupID None_ = new AudioGroupID("None_");
        }

        #endregion

        #region Switches

        /// <summary>
        /// Switch identifiers, AudioGroupID values built mostly in the (member, family) form like
        /// State. Several families are split across two blocks, and the Collision_Material_*
        /// entries at the end use the single-argument form instead.
        /// </summary>
        public static class Switch
        {
            /// <summary>
            /// The Collisions_Materials family has six members: Concrete, Metal, Wood, Meat,
            /// No_Material and Plastic.
            /// </summary>
            public static AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Concrete", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Metal", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Wood", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_Meat = new AudioGroupID("Meat", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_No_Material = new AudioGroupID("No_Material", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_Plastic = new AudioGroupID("Plastic", "Collisions_Materials");
            /// <summary>
            /// The member strings repeat the family name as a prefix. For example
            /// Skid_Off_Skid_Off_Dry is ("Skid_Off_Dry", "Skid_Off"), so the field name holds
            /// "Skid_Off" twice.
            /// </summary>
            public static AudioGroupID Skid_Off_Skid_Off_Dry = new AudioGroupID("Skid_Off_Dry", "Skid_Off");
            public static AudioGroupID Skid_Off_Skid_Off_Earth = new AudioGroupID("Skid_Off_Earth", "Skid_Off");
            public static AudioGroupID Skid_Off_Skid_Off_Wet = new AudioGroupID("Skid_Off_Wet", "Skid_Off");
            /// <summary>
            /// Skid_Surface has Dry, Earth, Frozen and Wet here, and four more members further
            /// down. Each member string starts with "Skid_", e.g. ("Skid_Wet", "Skid_Surface").
            /// </summary>
            public static AudioGroupID Skid_Surface_Skid_Dry = new AudioGroupID("Skid_Dry", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Skid_Earth", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Frozen = new AudioGroupID("Skid_Frozen", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Skid_Wet", "Skid_Surface");
            /// <summary>
            /// Weather members cover Hail, Rain and Snow at Low, Mid and High, nine names in all
            /// under the family "Weather".
            /// </summary>
            public static AudioGroupID Weather_Hail_High = new AudioGroupID("Hail_High", "Weather");
            public static AudioGroupID Weather_Hail_Low = new AudioGroupID("Hail_Low", "Weather");
            public static AudioGroupID Weather_Hail_Mid = new AudioGroupID("Hail_Mid", "Weather");
            public static AudioGroupID Weather_Rain_High = new AudioGroupID("Rain_High", "Weather");
            public static AudioGroupID Weather_Rain_Low = new AudioGroupID("Rain_Low", "Weather");
            public static AudioGroupID Weather_Rain_Mid = new AudioGroupID("Rain_Mid", "Weather");
            public static AudioGroupID Weather_Snow_High = new AudioGroupID("Snow_High", "Weather");
            public static AudioGroupID Weather_Snow_Low = new AudioGroupID("Snow_Low", "Weather");
            public static AudioGroupID Weather_Snow_Mid = new AudioGroupID("Snow_Mid", "Weather");
            /// <summary>
            /// "Hail_Hgh" is a member string distinct from "Hail_High" above. Both exist in the
            /// Weather family, so code that picks one by name gets only that exact string.
            /// </summary>
            public static AudioGroupID Weather_Hail_Hgh = new AudioGroupID("Hail_Hgh", "Weather");
            /// <summary>
            /// Rolling starts here with Asphalt and Earth. Six more members, Bad_Asphalt to Water,
            /// follow lower down, giving eight in the family.
            /// </summary>
            public static AudioGroupID Rolling_Asphalt = new AudioGroupID("Asphalt", "Rolling");
            public static AudioGroupID Rolling_Earth = new AudioGroupID("Earth", "Rolling");
            /// <summary>
            /// Shove_In also has an "Earth" member. The family argument is what keeps it apart from
            /// Rolling's "Earth", so both arguments matter when comparing.
            /// </summary>
            public static AudioGroupID Shove_In_Earth = new AudioGroupID("Earth", "Shove_In");
            public static AudioGroupID Shove_In_Stone = new AudioGroupID("Stone", "Shove_In");
            /// <summary>
            /// The Rodadura and Skid families carry member strings that repeat the family as a
            /// prefix, as in ("Rodadura_Tierra", "Rodadura") and ("Skid_Agua", "Skid"). The words
            /// stand as written in the audio data.
            /// </summary>
            public static AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Rodadura_Asfalto", "Rodadura");
            public static AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Rodadura_Hierba", "Rodadura");
            public static AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Rodadura_Tierra", "Rodadura");
            public static AudioGroupID Skid_Skid_Agua = new AudioGroupID("Skid_Agua", "Skid");
            public static AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Skid_Asfalto", "Skid");
            public static AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Skid_Hierba", "Skid");
            public static AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Skid_Tierra", "Skid");
            /// <summary>
            /// Wiper_Washer members are Velocity_1 to Velocity_3. Event has separate
            /// Wiper_Washer_On/Off ids under the same text.
            /// </summary>
            public static AudioGroupID Wiper_Washer_Velocity_1 = new AudioGroupID("Velocity_1", "Wiper_Washer");
            public static AudioGroupID Wiper_Washer_Velocity_2 = new AudioGroupID("Velocity_2", "Wiper_Washer");
            public static AudioGroupID Wiper_Washer_Velocity_3 = new AudioGroupID("Velocity_3", "Wiper_Washer");
            /// <summary>
            /// Velocity_Entities has four members: Idle, Low, Mid and High.
            /// </summary>
            public static AudioGroupID Velocity_Entities_High = new AudioGroupID("High", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Idle = new AudioGroupID("Idle", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Low = new AudioGroupID("Low", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Mid = new AudioGroupID("Mid", "Velocity_Entities");
            /// <summary>
            /// Wind members carry a "_Wind" suffix, e.g. ("High_Wind", "Wind"), unlike Weather
            /// whose members have no family suffix.
            /// </summary>
            public static AudioGroupID Wind_High_Wind = new AudioGroupID("High_Wind", "Wind");
            public static AudioGroupID Wind_Low_Wind = new AudioGroupID("Low_Wind", "Wind");
            public static AudioGroupID Wind_Mid_Wind = new AudioGroupID("Mid_Wind", "Wind");
            /// <summary>
            /// Sirens has Ambulance, Fire and Police. Event's Siren_On/Siren_Off and PoliceSiren
            /// are separate AudioID entries.
            /// </summary>
            public static AudioGroupID Sirens_Ambulance = new AudioGroupID("Ambulance", "Sirens");
            public static AudioGroupID Sirens_Fire = new AudioGroupID("Fire", "Sirens");
            public static AudioGroupID Sirens_Police = new AudioGroupID("Police", "Sirens");
            /// <summary>
            /// These complete the Rolling family begun with Asphalt and Earth above: Bad_Asphalt,
            /// Frozen, Grass, Oil, Sand and Water.
            /// </summary>
            public static AudioGroupID Rolling_Bad_Asphalt = new AudioGroupID("Bad_Asphalt", "Rolling");
            public static AudioGroupID Rolling_Frozen = new AudioGroupID("Frozen", "Rolling");
            public static AudioGroupID Rolling_Grass = new AudioGroupID("Grass", "Rolling");
            public static AudioGroupID Rolling_Oil = new AudioGroupID("Oil", "Rolling");
            public static AudioGroupID Rolling_Sand = new AudioGroupID("Sand", "Rolling");
            public static AudioGroupID Rolling_Water = new AudioGroupID("Water", "Rolling");
            /// <summary>
            /// These complete Skid_Surface, bringing it to eight members: Dry, Earth, Frozen, Wet,
            /// Bad_Asphalt, Grass, Oil and Sand.
            /// </summary>
            public static AudioGroupID Skid_Surface_Skid_Bad_Asphalt = new AudioGroupID("Skid_Bad_Asphalt", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Grass = new AudioGroupID("Skid_Grass", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Oil = new AudioGroupID("Skid_Oil", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Sand = new AudioGroupID("Skid_Sand", "Skid_Surface");
            /// <summary>
            /// Footsteps has five members: Man1 to Man3 and Woman1 to Woman2.
            /// </summary>
            public static AudioGroupID Footsteps_Man1 = new AudioGroupID("Man1", "Footsteps");
            public static AudioGroupID Footsteps_Man2 = new AudioGroupID("Man2", "Footsteps");
            public static AudioGroupID Footsteps_Man3 = new AudioGroupID("Man3", "Footsteps");
            public static AudioGroupID Footsteps_Woman1 = new AudioGroupID("Woman1", "Footsteps");
            public static AudioGroupID Footsteps_Woman2 = new AudioGroupID("Woman2", "Footsteps");
            /// <summary>
            /// Forest has Day and Night members, next to the Event ids Forest_On and Forest_Off.
            /// </summary>
            public static AudioGroupID Forest_Day = new AudioGroupID("Day", "Forest");
            public static AudioGroupID Forest_Night = new AudioGroupID("Night", "Forest");
            /// <summary>
            /// Traffic_Lights has Green and Red members.
            /// </summary>
            public static AudioGroupID Traffic_Lights_Green = new AudioGroupID("Green", "Traffic_Lights");
            public static AudioGroupID Traffic_Lights_Red = new AudioGroupID("Red", "Traffic_Lights");
            /// <summary>
            /// The Collision_Material_* entries use the single-argument form with the whole name as
            /// one string. They carry no family argument, unlike the two-argument
            /// Collisions_Materials entries at the top of this class.
            /// </summary>
            public static AudioGroupID Collision_Material_Box = new AudioGroupID("Collision_Material_Box");
            public static AudioGroupID Collision_Material_Can = new AudioGroupID("Collision_Material_Can");
            public static AudioGroupID Collision_Material_Concrete = new AudioGroupID("Collision_Material_Concrete");
            public static AudioGroupID Collision_Material_Container = new AudioGroupID("Collision_Material_Container");
            public static AudioGroupID Collision_Material_Shelving = new AudioGroupID("Collision_Material_Shelving");

            /// <summary>
            /// Switch.None_ holds the same "None_" text as State.None_, but it is a separate
            /// object.
            /// </summary>
            public static AudioGroupID None_ = new AudioGroupID("None_");
        }

        #endregion

        #region AuxBus

        /// <summary>
        /// AuxBus entries are AudioGroupID values. Its first block repeats Switch entries with the
        /// same arguments, as separate objects. The second block mixes the single-argument,
        /// full-name form with more (member, family) entries.
        /// </summary>
        public static class AuxBus
        {
            /// <summary>
            /// The Weather block here starts at Hail_Low. Its High hail entries are "Hail_Hgh" just
            /// below and a single-argument "Weather_Hail_High" further down, not a ("Hail_High",
            /// "Weather") pair.
            /// </summary>
            public static AudioGroupID Weather_Hail_Low = new AudioGroupID("Hail_Low", "Weather");
            public static AudioGroupID Weather_Hail_Mid = new AudioGroupID("Hail_Mid", "Weather");
            public static AudioGroupID Weather_Rain_High = new AudioGroupID("Rain_High", "Weather");
            public static AudioGroupID Weather_Rain_Low = new AudioGroupID("Rain_Low", "Weather");
            public static AudioGroupID Weather_Rain_Mid = new AudioGroupID("Rain_Mid", "Weather");
            public static AudioGroupID Weather_Snow_High = new AudioGroupID("Snow_High", "Weather");
            public static AudioGroupID Weather_Snow_Low = new AudioGroupID("Snow_Low", "Weather");
            public static AudioGroupID Weather_Snow_Mid = new AudioGroupID("Snow_Mid", "Weather");
            public static AudioGroupID Weather_Hail_Hgh = new AudioGroupID("Hail_Hgh", "Weather");
            /// <summary>
            /// The Rolling, Shove_In, Rodadura and Skid entries match Switch's argument for
            /// argument; see there for the member and family layout.
            /// </summary>
            public static AudioGroupID Rolling_Asphalt = new AudioGroupID("Asphalt", "Rolling");
            public static AudioGroupID Rolling_Earth = new AudioGroupID("Earth", "Rolling");
            public static AudioGroupID Shove_In_Earth = new AudioGroupID("Earth", "Shove_In");
            public static AudioGroupID Shove_In_Stone = new AudioGroupID("Stone", "Shove_In");
            public static AudioGroupID Rodadura_Rodadura_Asfalto = new AudioGroupID("Rodadura_Asfalto", "Rodadura");
            public static AudioGroupID Rodadura_Rodadura_Hierba = new AudioGroupID("Rodadura_Hierba", "Rodadura");
            public static AudioGroupID Rodadura_Rodadura_Tierra = new AudioGroupID("Rodadura_Tierra", "Rodadura");
            public static AudioGroupID Skid_Skid_Agua = new AudioGroupID("Skid_Agua", "Skid");
            public static AudioGroupID Skid_Skid_Asfalto = new AudioGroupID("Skid_Asfalto", "Skid");
            public static AudioGroupID Skid_Skid_Hierba = new AudioGroupID("Skid_Hierba", "Skid");
            public static AudioGroupID Skid_Skid_Tierra = new AudioGroupID("Skid_Tierra", "Skid");
            /// <summary>
            /// Wiper_Washer, Velocity_Entities, Wind and Sirens repeat Switch's families with the
            /// same two-argument form.
            /// </summary>
            public static AudioGroupID Wiper_Washer_Velocity_1 = new AudioGroupID("Velocity_1", "Wiper_Washer");
            public static AudioGroupID Wiper_Washer_Velocity_2 = new AudioGroupID("Velocity_2", "Wiper_Washer");
            public static AudioGroupID Wiper_Washer_Velocity_3 = new AudioGroupID("Velocity_3", "Wiper_Washer");
            public static AudioGroupID Velocity_Entities_High = new AudioGroupID("High", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Idle = new AudioGroupID("Idle", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Low = new AudioGroupID("Low", "Velocity_Entities");
            public static AudioGroupID Velocity_Entities_Mid = new AudioGroupID("Mid", "Velocity_Entities");
            public static AudioGroupID Wind_High_Wind = new AudioGroupID("High_Wind", "Wind");
            public static AudioGroupID Wind_Low_Wind = new AudioGroupID("Low_Wind", "Wind");
            public static AudioGroupID Wind_Mid_Wind = new AudioGroupID("Mid_Wind", "Wind");
            public static AudioGroupID Sirens_Ambulance = new AudioGroupID("Ambulance", "Sirens");
            public static AudioGroupID Sirens_Fire = new AudioGroupID("Fire", "Sirens");
            public static AudioGroupID Sirens_Police = new AudioGroupID("Police", "Sirens");
            /// <summary>
            /// These complete Rolling and Skid_Surface here just as in Switch, with the same member
            /// strings.
            /// </summary>
            public static AudioGroupID Rolling_Bad_Asphalt = new AudioGroupID("Bad_Asphalt", "Rolling");
            public static AudioGroupID Rolling_Frozen = new AudioGroupID("Frozen", "Rolling");
            public static AudioGroupID Rolling_Grass = new AudioGroupID("Grass", "Rolling");
            public static AudioGroupID Rolling_Oil = new AudioGroupID("Oil", "Rolling");
            public static AudioGroupID Rolling_Sand = new AudioGroupID("Sand", "Rolling");
            public static AudioGroupID Rolling_Water = new AudioGroupID("Water", "Rolling");
            public static AudioGroupID Skid_Surface_Skid_Bad_Asphalt = new AudioGroupID("Skid_Bad_Asphalt", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Grass = new AudioGroupID("Skid_Grass", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Oil = new AudioGroupID("Skid_Oil", "Skid_Surface");
            public static AudioGroupID Skid_Surface_Skid_Sand = new AudioGroupID("Skid_Sand", "Skid_Surface");
            /// <summary>
            /// The Footsteps family is repeated with the same five members.
            /// </summary>
            public static AudioGroupID Footsteps_Man1 = new AudioGroupID("Man1", "Footsteps");
            public static AudioGroupID Footsteps_Man2 = new AudioGroupID("Man2", "Footsteps");
            public static AudioGroupID Footsteps_Man3 = new AudioGroupID("Man3", "Footsteps");
            public static AudioGroupID Footsteps_Woman1 = new AudioGroupID("Woman1", "Footsteps");
            public static AudioGroupID Footsteps_Woman2 = new AudioGroupID("Woman2", "Footsteps");

            /// <summary>
            /// None_ uses the same single "None_" string as in State and Switch.
            /// </summary>
            public static AudioGroupID None_ = new AudioGroupID("None_");
            /// <summary>
            /// Same field name as Switch.Collisions_Materials_Concrete, but built differently. Here
            /// it is one string "Collisions_Materials_Concrete"; in Switch it is ("Concrete",
            /// "Collisions_Materials"). Objects taken from the two classes are therefore not built
            /// from the same arguments.
            /// </summary>
            public static AudioGroupID Collisions_Materials_Concrete = new AudioGroupID("Collisions_Materials_Concrete");
            public static AudioGroupID Collisions_Materials_Metal = new AudioGroupID("Collisions_Materials_Metal");
            public static AudioGroupID Collisions_Materials_Wood = new AudioGroupID("Collisions_Materials_Wood");
            /// <summary>
            /// The Skid_Off entries here are single strings joining family and member, e.g.
            /// "Skid_Off_Skid_Off_Dry", while Switch splits them into ("Skid_Off_Dry", "Skid_Off").
            /// </summary>
            public static AudioGroupID Skid_Off_Skid_Off_Dry = new AudioGroupID("Skid_Off_Skid_Off_Dry");
            public static AudioGroupID Skid_Off_Skid_Off_Earth = new AudioGroupID("Skid_Off_Skid_Off_Earth");
            public static AudioGroupID Skid_Off_Skid_Off_Wet = new AudioGroupID("Skid_Off_Skid_Off_Wet");
            /// <summary>
            /// The Skid_Surface entries follow the same single-string pattern, e.g.
            /// "Skid_Surface_Skid_Wet", in contrast to the two-argument Skid_Surface entries
            /// earlier in this class.
            /// </summary>
            public static AudioGroupID Skid_Surface_Skid_Dry = new AudioGroupID("Skid_Surface_Skid_Dry");
            public static AudioGroupID Skid_Surface_Skid_Earth = new AudioGroupID("Skid_Surface_Skid_Earth");
            public static AudioGroupID Skid_Surface_Skid_Frozen = new AudioGroupID("Skid_Surface_Skid_Frozen");
            public static AudioGroupID Skid_Surface_Skid_Wet = new AudioGroupID("Skid_Surface_Skid_Wet");
            /// <summary>
            /// This single "Weather_Hail_High" string is the only Hail_High entry in AuxBus. The
            /// other Weather entries in this class use the (member, "Weather") form.
            /// </summary>
            public static AudioGroupID Weather_Hail_High = new AudioGroupID("Weather_Hail_High");
            /// <summary>
            /// These Collision_Material_* strings match Switch's exactly, both in the
            /// single-argument form.
            /// </summary>
            public static AudioGroupID Collision_Material_Box = new AudioGroupID("Collision_Material_Box");
            public static AudioGroupID Collision_Material_Can = new AudioGroupID("Collision_Material_Can");
            public static AudioGroupID Collision_Material_Concrete = new AudioGroupID("Collision_Material_Concrete");
            public static AudioGroupID Collision_Material_Container = new AudioGroupID("Collision_Material_Container");
            public static AudioGroupID Collision_Material_Shelving = new AudioGroupID("Collision_Material_Shelving");
            /// <summary>
            /// Meat, No_Material and Plastic return to the (member, "Collisions_Materials") form.
            /// Within AuxBus the Collisions_Materials family is thus built two ways: Concrete,
            /// Metal and Wood as single strings above, and these three as pairs.
            /// </summary>
            public static AudioGroupID Collisions_Materials_Meat = new AudioGroupID("Meat", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_No_Material = new AudioGroupID("No_Material", "Collisions_Materials");
            public static AudioGroupID Collisions_Materials_Plastic = new AudioGroupID("Plastic", "Collisions_Materials");
            /// <summary>
            /// Forest Day and Night match the Switch entries.
            /// </summary>
            public static AudioGroupID Forest_Day = new AudioGroupID("Day", "Forest");
            public static AudioGroupID Forest_Night = new AudioGroupID("Night", "Forest");
        }

        #endregion
        #region Parameters

        /// <summary>
        /// Parameter identifiers, AudioID values built from one string each, like Event. Several
        /// names differ only in letter case or language, and each of these is a distinct string.
        /// </summary>
        public static class Parameters
        {
            /// <summary>
            /// Rpm holds the same "Rpm" text as Event.Rpm, but it is a separate object.
            /// </summary>
            public static AudioID Rpm = new AudioID("Rpm");
            /// <summary>
            /// The Ss_Air_ family has ten entries, from Fear to Turbulence, each carrying its full
            /// name as the string.
            /// </summary>
            public static AudioID Ss_Air_Fear = new AudioID("Ss_Air_Fear");
            public static AudioID Ss_Air_Freefall = new AudioID("Ss_Air_Freefall");
            public static AudioID Ss_Air_Fury = new AudioID("Ss_Air_Fury");
            public static AudioID Ss_Air_Month = new AudioID("Ss_Air_Month");
            public static AudioID Ss_Air_Presence = new AudioID("Ss_Air_Presence");
            public static AudioID Ss_Air_Rpm = new AudioID("Ss_Air_Rpm");
            public static AudioID Ss_Air_Size = new AudioID("Ss_Air_Size");
            public static AudioID Ss_Air_Storm = new AudioID("Ss_Air_Storm");
            public static AudioID Ss_Air_Timeofday = new AudioID("Ss_Air_Timeofday");
            public static AudioID Ss_Air_Turbulence = new AudioID("Ss_Air_Turbulence");
            public static AudioID Tilt = new AudioID("Tilt");
            /// <summary>
            /// Velocidad and Velocity are two different strings. A caller must use the one that
            /// matches the name defined in the audio data.
            /// </summary>
            public static AudioID Velocidad = new AudioID("Velocidad");
            public static AudioID Velocity = new AudioID("Velocity");
            public static AudioID Camera = new AudioID("Camera");
            public static AudioID Skid_Direction = new AudioID("Skid_Direction");
            public static AudioID Distance = new AudioID("Distance");
            public static AudioID Pitch = new AudioID("Pitch");
            /// <summary>
            /// "RPM_Entities" and "Rpm_Entities" (below) differ only in case, as do "RPM_4x4" and
            /// "Rpm_4x4". Under ordinal string comparison they are different names, so the field
            /// chosen decides which one is sent.
            /// </summary>
            public static AudioID RPM_Entities = new AudioID("RPM_Entities");
            public static AudioID Wind = new AudioID("Wind");
            public static AudioID RPM_4x4 = new AudioID("RPM_4x4");
            /// <summary>
            /// MasterVolume, WeatherVolume and LightningVolume are separate parameter names.
            /// MasterVolume also exists in Event as its own AudioID.
            /// </summary>
            public static AudioID MasterVolume = new AudioID("MasterVolume");
            public static AudioID WeatherVolume = new AudioID("WeatherVolume");
            public static AudioID LightningVolume = new AudioID("LightningVolume");
            /// <summary>
            /// The two Crowd_Intensity parameters sit next to the Event ids Crowd_Bus_In and
            /// Crowd_Stop. The strings differ, so no value is shared between them.
            /// </summary>
            public static AudioID Crowd_Intensity_Bus_In = new AudioID("Crowd_Intensity_Bus_In");
            public static AudioID Crowd_Intensity_Bus_Stop = new AudioID("Crowd_Intensity_Bus_Stop");
            public static AudioID Rpm_4x4 = new AudioID("Rpm_4x4");
            public static AudioID Rpm_Entities = new AudioID("Rpm_Entities");
            /// <summary>
            /// Velocity_4x4 and Velocity_Electric are distinct from the plain Velocity and
            /// Velocidad names above.
            /// </summary>
            public static AudioID Velocity_4x4 = new AudioID("Velocity_4x4");
            public static AudioID Aquaplaning = new AudioID("Aquaplaning");
            public static AudioID Velocity_Electric = new AudioID("Velocity_Electric");

            /// <summary>
            /// Parameters.None holds "None", separate from the other None entries.
            /// </summary>
            public static AudioID None = new AudioID("None");
        }

        #endregion

        #region AuxAuxiliarySends

        /// <summary>
        /// Auxiliary send identifiers. The two named sends are built from numbers rather than
        /// strings, so nothing in this class records a name for them.
        /// </summary>
        public static class AuxiliarySends
        {
            /// <summary>
            /// Built with the numeric constructor, an unsigned literal and 0, unlike every other
            /// entry in this class hierarchy. The number must be kept exactly as written, since no
            /// string here maps to it.
            /// </summary>
            public static AudioGroupID Reverb_Container = new AudioGroupID(3003745965u, 0);
            public static AudioGroupID Reverb_Room = new AudioGroupID(3258416929u, 0);

            /// <summary>
            /// AuxiliarySends.None uses the single-string form "None", while the two sends above
            /// are numeric.
            /// </summary>
            public static AudioGroupID None = new AudioGroupID("None");
        }

        #endregion
    }
}
