using UnityEngine;

public static class TimeUtils
{
    /// <summary>
    /// Splits a time in seconds into the digits of its "MM:SS" display: tens and units of the minutes, tens and
    /// units of the seconds (minutes past 99 wrap).
    /// </summary>
    public static void GetNumbersForTime(float timeInSeconds, out int minutesTen, out int minutesUnit, out int secondsTen, out int secondsUnit)
    {
        int totalSeconds = Mathf.Max(0, Mathf.FloorToInt(timeInSeconds));
        int minutes = (totalSeconds / 60) % 100;
        int seconds = totalSeconds % 60;

        minutesTen = minutes / 10;
        minutesUnit = minutes % 10;
        secondsTen = seconds / 10;
        secondsUnit = seconds % 10;
    }

    /// <summary>
    /// As GetNumbersForTime, each digit as the name ("0" to "9") of its LED sprite.
    /// </summary>
    public static void GetSpritesNameForTime(float timeInSeconds, out string minutesTen, out string minutesUnit, out string secondsTen, out string secondsUnit)
    {
        int dMinutes, mMinutes, dSeconds, mSeconds;
        GetNumbersForTime(timeInSeconds, out dMinutes, out mMinutes, out dSeconds, out mSeconds);

        minutesTen = dMinutes.ToString();
        minutesUnit = mMinutes.ToString();
        secondsTen = dSeconds.ToString();
        secondsUnit = mSeconds.ToString();
    }
}
