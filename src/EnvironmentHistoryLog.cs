/*
 * Builds a serializable history entry for an environment change from a numeric id, an elapsed time
 * in seconds and a localization key.
 */
using TellaDor.Services;
using System;
using UnityEngine;

[Serializable]
public class EnvironmentHistoryLog : EventHistoryLog {
	public EnvironmentHistoryLog() {

	}
	public EnvironmentHistoryLog (int id, string val, float time, ILocalizationService localization) {
		Id = id.ToString ("000");
		TimeSpan timeSpan = TimeSpan.FromSeconds (time);
		Time = string.Format ("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
		// Body stores the localized text for val, not the key itself.
		Body = localization.Get (val);
	}
	public override string ToString () {
		return string.Format ("[EnvironmentHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
	}
}
