/*
 * Exercise outcome: infraction and event logs, goals, string statistics, and starting and ending
 * point totals.
 */
using System.Collections.Generic;
namespace TellaDor
{
    public interface IExerciseResult {
        List<HistoryLog> Infractions { get; set; }
        List<EventHistory> Events { get; set; }
        List<Goal> Goals { get; set; }
        Dictionary<string, string> Statistics { get; set; }
        int StartingPoints { get; set; }
        int EndPoints { get; set; }
    }
}
