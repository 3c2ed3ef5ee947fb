/*
 * Holds a single orchestrator event code: the initial event, 999.
 */
namespace TellaDor.EventLog
{
	public enum OrchestratorEventID
	{
        INITIAL_EVENT = 999
    }
}
