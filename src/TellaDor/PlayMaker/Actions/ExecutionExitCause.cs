/*
 * Reasons an exercise run ended, numbered 0 to 9. The last three repeat the earlier escape and
 * timeout causes for demo runs.
 */
namespace TellaDor.PlayMaker.Actions {
	public enum ExecutionExitCause {
		EXERCISE_TIME_OUT			= 0,
		SESSION_TIME_OUT			= 1,
		INACTIVITY_TIME_OUT			= 2,
		ESCAPE_PRESSED				= 3,
		CANCEL_PRESSED				= 4,
        EXERCISE_DONE               = 5,
        UNIT_DONE                   = 6,
        ESCAPE_PRESSED_DEMO         = 7,
        INACTIVITY_TIME_OUT_DEMO    = 8,
        SESSION_TIME_OUT_DEMO       = 9
	}
}
