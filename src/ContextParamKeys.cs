using System;

//The purpose of this class is put together the constants which
//only represent a key parameter in a Context class.
public class ContextParamKeys
{
    //Context PARAMs. Parameters for individual applications
    public const String PARAM_AUTHENTICATION_TYPE = "Authentication_Type";
    /// <summary>
    /// Values are read and written under these exact strings, whose spelling mixes underscores and
    /// camel case. Copy them rather than retyping, and change writer and reader together.
    /// </summary>
    public const String PARAM_EXERCISE_CONFIGURATION = "Exercise_Configuration";
    public const String PARAM_SIM_HWID = "Simulator_HWID";
    public const String PARAM_SIM_SERIAL_NUMBER = "Simulator_Serial_Number";
    public const String PARAM_SIM_IP = "Simulator_IP";
    public const String PARAM_SOCRATES_SESSIONID = "SessionID";
    public const String PARAM_SOCRATES_EXERCISEID = "ExerciseID";
    public const String PARAM_SESSION_STATUS = "Session_Status";
    public const String PARAM_EXERCISE_RESULTS = "ExerciseResults";
    public const String PARAM_SOCRATES_TMEXERCISE = "ExerciseType";
    
    public const String PARAM_BEGIN_SESSION_TIME = "SessionBeginTime";
    public const String PARAM_END_SESSION_TIME = "SessionEndTime";
    public const String PARAM_REPLAY_FILE = "ReplayFilePath";
    public const String PARAM_TELEMETRY_FILE = "TelemetryFilePath";
    public const String PARAM_TM_FILE = "TMFilePath";
    //Remote session params
    public const String PARAM_REMOTE_SERIAL_NUMBER = "Remote_Serial_Number";
    public const String PARAM_REMOTE_IP = "Remote_IP";

    /// <summary>
    /// The explicit numbers fix each member's int value whatever the declaration order. Values 5 to
    /// 7 repeat 1 to 3 plus 4 without the instructor interface, e.g. ID 2 becomes ID_NO_AUTH_INS 6.
    /// </summary>
    public enum AuthenticationType : int
    {
        BIOMETRY = 1,       // Biometrics is input from Evdeza directly
        ID = 2,             // It is necessaty to open a window to configure the ID
        BIOMETRY_AND_ID = 3,// It is necessaty to open a window to configure the ID and the Biometrics as input from Evdeza directly
        NO_AUTH_INS = 4, // NO_AUTH_INS: No autentification and NO Instructor interface
        BIOMETRY_NO_AUTH_INS = 5, // BIOMETRY_NO_AUTH_INS: Biometrics is input from Evdeza directly and NO Instructor interface
        ID_NO_AUTH_INS = 6, // ID_NO_AUTH_INS: It is necessaty to open a window to configure the ID and NO Instructor interface
        BIOMETRY_AND_ID_NO_AUTH_INS = 7, // BIOMETRY_AND_ID_NO_AUTH_INS: It is necessaty to open a window to configure the ID and the Biometrics as input from Evdeza directly and NO Instructor
        EMAIL = 8, //without window, only write in csv
        NONE = 9, //NO LOGIN
        BIOMETRY_AND_EMAIL = 10, //Input from evdeza directly and write in CSV - no Window
        EMAIL_NO_AUTH_INS = 11, //only write in csv - no Instructor
        BIOMETRY_AND_EMAIL_NO_AUTH_INS = 12,
    }
}
