using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Runs Training Manager exercises in the simulator: it loads a Training Manager exercise file and gives its
    /// objectives.
    /// </summary>
    public interface ITrainingManagerGlobalService : IGlobalService
    {
        /// <summary>
        /// Loads the exercise template of a Training Manager file and keeps it as the current exercise.
        /// </summary>
        IExerciseTemplate LoadExercise(string path);

        /// <summary>
        /// Objectives of the current exercise (none when no exercise is loaded).
        /// </summary>
        List<global::TrainingManager.TMGoal> GetObjectives();

        /// <summary>
        /// Lets the user choose the Training Manager file that the simulator runs.
        /// </summary>
        void SelectTMFile();

        /// <summary>
        /// Forgets the current exercise.
        /// </summary>
        void Clear();
    }
}
