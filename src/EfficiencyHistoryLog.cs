using System;
using TellaDor.Services;
using TellaDor.Services.Infraction;

/// <summary>
/// An infraction of the efficiency category, serialized as its own subtype of the session end request
/// </summary>
[Serializable]
public class EfficiencyHistoryLog : HistoryLog {
    public EfficiencyHistoryLog() {

    }
    public EfficiencyHistoryLog (InfractionEventData infraction, float time, ILocalizationService localization) : base (infraction, time, localization) {
    }
}
