/*
 * Builds a serializable history entry for a breakdown: a three-digit id, an mm:ss time and a
 * localized body, with the breakdown itself also passed to the EventHistory base.
 */
using TellaDor.EventLog;
using TellaDor.Services;
using System;
using UnityEngine;
using VehicleDynamics.Breakdown;

[Serializable]
public class BreakdownHistoryLog : EventHistory {
    public BreakdownHistoryLog() {

    }
    public BreakdownHistoryLog (Breakdown breakdown, float time, ILocalizationService localization):base(breakdown) {
        // The breakdown id is converted to SocratesBreakdownID through its string name, with
        // Unknown given as the fallback value.
        SocratesBreakdownID id = StringUtils.ToEnum (breakdown.Id.ToString (), SocratesBreakdownID.Unknown);
        Id = ((int)id).ToString ("000");
        TimeSpan timeSpan = TimeSpan.FromSeconds (time);
        // Only the minutes and seconds parts are used, so any hours are dropped: 3725 seconds is 1
        // h 2 min 5 s and prints "02:05".
        Time = string.Format ("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        Body = localization.Get (breakdown.Locution);
    }
    public override string ToString () {
        return string.Format ("[BreakdownHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
    }
}
