// What the project's assets hold for the exercise's event history, built in code as the host builds the other assets:
// PlayMaker's global variable that holds the exercise's result (EventHistoryLogger writes it at the end of the
// exercise, the simulation scene's EndExerciseAction sends it in the session end report). The truck's breakdowns and
// their buttons are host/Vehicles.cs's.
using System.Linq;
using HutongGames.PlayMaker;

namespace TellaDor.Host
{
    public static class EventLogObjects
    {
        public const string ExerciseResultVariable = "gExerciseResult";

        // The global variable of the exercise's result (PlayMaker's globals asset), defined once.
        public static FsmObject ExerciseResult()
        {
            var variable = FsmVariables.GlobalVariables.ObjectVariables.FirstOrDefault(v => v.Name == ExerciseResultVariable);
            if (variable == null)
            {
                variable = new FsmObject { Name = ExerciseResultVariable };
                FsmVariables.GlobalVariables.ObjectVariables = FsmVariables.GlobalVariables.ObjectVariables.Concat(new[] { variable }).ToArray();
            }
            return variable;
        }
    }
}
