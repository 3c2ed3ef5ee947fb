using System;

/// <summary>
/// An infraction of the efficiency category, serialized as its own subtype of the session end request
/// </summary>
[Serializable]
public class EfficiencyHistoryLog : HistoryLog {
}
