using System;

/// <summary>
/// An infraction of the exercise sent to the server at the end of the session (INFRACTION_ERRORS)
/// </summary>
[Serializable]
public class HistoryLog {
}
