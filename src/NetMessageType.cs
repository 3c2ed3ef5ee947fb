/// <summary>
/// Short ids of the net messages exchanged between the simulator (host) and the instructor post (client).
/// UNET reserves the ids up to MsgType.Highest (47): the project's own start right after it.
/// </summary>
public enum NetMessageType : short
{
    // exercise and session
    EXERCISE_PARAMETERS_REQUEST = 48,
    EXERCISE_PARAMETERS = 49,
    CLIENT_NOT_READY = 50,
    // What one side sends and the host relays to the other side is one message under two names: an error that one
    // side could not act on (ClientSendErrorMessage) reaches the other (NetworkMessageService relays PI_ERROR); the
    // simulator's end of the exercise (OrchestratorFinalizeExerciseAction) reaches the PI (NetworkSessionManager relays
    // SIM_CLOSE_SESSION); the PI's end of its evaluation and of its scene reach the simulator, which waits for them
    // (PI_LEAVING_SESSION, PI_CLOSED).
    ERROR = 51,
    PI_ERROR = ERROR,
    SESSIONTIME_REQUEST = 53,
    SESSIONTIME_RESPONSE = 54,
    SIM_CLOSE_SESSION = 55,
    PI_CLOSED = 56,
    PI_LEAVING_SESSION = 57,
    OnSimFinished = SIM_CLOSE_SESSION,
    OnEvaluationFinished = PI_LEAVING_SESSION,
    ST_RESTART_SCN = PI_CLOSED,

    // vehicle
    VEHICLE_INFO = 61,
    VEHICLE_TRANSFORM_SYNCS = 62,
    VEHICLE_TRANSFORM_UNSYNCS = 63,
    REPAIR_FAILURE = 64,
    PI_PHYSICS = 65,
    PI_PHYSICS_CHANGE = 66,
    PI_SNOWPLOW_MODE = 67,
    PI_SPAWNDISTANCE = 68,

    // environment
    ENVIRONMENT_EVENT = 69,
    ENVIRONMENT_FOG_LEVEL = 70,
    ENVIRONMENT_INITIALFOG = 71,
    ENVIRONMENT_DEFORMABLE_SURFACE = 72,
    DEFORMABLESURFACE_INITIALSTATUS_REQUEST = 73,
    DEFORMABLESURFACE_INITIALSTATUS = 74,
    DEFORMABLESURFACE_THICKNESS_DEFAULT = 75,

    // infractions and telemetry, simulator to instructor post
    INFRACTION = 76,
    TELEMETRY = 77,

    // mining, simulator to instructor post: the heights of a deformable mesh's tile
    DEFORMABLEMESHES_STATUS = 78,
}
