/*
 * Mutable exercise settings: identity and texts, time as an int, a Param array, a scenery name and
 * the linked training manager exercise.
 */
using TellaDor.Configuration;
using TrainingManager;

namespace TellaDor
{
    public interface IBaseExerciseConfiguration
    {
        string Id { get; set; }

        string Title { get; set; }

        string Description { get; set; }

        int ExerciseTime { get; set; }

        Param[] Parameters { get; set; }

        string Scenery { get; set; }

        TmExercise TrainingManagerExercise { get; set; }
    }
}
