/*
 * Serializable history entry with a zero-padded id and an mm:ss time; this constructor leaves Body
 * unset.
 */
using System;
using UnityEngine;

[Serializable]
public class EventHistoryLog : EventHistory {
    public EventHistoryLog() {

    }
    public EventHistoryLog (int id, float time) {
        // The "000" format pads to at least three digits, so 7 gives "007" and 1234 stays "1234".
        Id = id.ToString ("000");
        TimeSpan timeSpan = TimeSpan.FromSeconds (time);
        Time = string.Format ("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }
    public override string ToString () {
        return string.Format ("[EventHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
    }
}
