/*
 * Publishes EventHistoryLog entries through OnEvent, with Init and Dispose lifecycle calls.
 */
using System;

namespace TellaDor.EventLog
{
    public interface IEventFactory
    {
        event Action<EventHistoryLog> OnEvent;

        void Init();
        void Dispose();
    }
}
