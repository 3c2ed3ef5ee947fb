using System;
using System.IO;
using TellaDor.Vehicle;
using Traffic;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface for TM tool editor Services Layer
    /// </summary>
    public interface ITrainingManagerEditorGlobalService : IGlobalService
    {
        /// <summary>
        /// Datasources, that refer to the tables in the Database.
        /// </summary>
        global::TrainingManager.DataSources DataSources { get; }

        /// <summary>
        /// Getter for the current exercise template object.
        /// </summary>
        ExerciseTemplate Exercise { get; }

        /// <summary>
        /// Path of the exercise template file to save/load.
        /// Read-only prop available only after calling SaveExerciseTemplate() or loadExerciseTemplate("filePath"). 
        /// </summary>
        string ExercisePath { get; }

        //
        // Created exercise editors or updaters
        //

        TrainingManagerEditorAssetsManager TMAssetsManager { get; }
        /// <summary>
        /// One manager per editable item kind, matching the TMItemType entries SpawnPoint, Asset,
        /// LogSimAsset, Trigger and Pallet.
        /// </summary>
        TrainingManagerEditorLogSimAssetsManager TMLogSimAssetsManager { get; }
        TrainingManagerEditorTriggersManager TMTriggersManager { get; }
        TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; }
        TrainingManagerEditorPalletsManager TMPalletsManager { get; }

        /// <summary>
        /// For events to subscribe
        /// </summary>
        event Action OnLoadExerciseTemplateSuccess;
        /// <summary>
        /// These events report success only. No failure event is declared here.
        /// </summary>
        event Action OnSaveExerciseTemplateSuccess;
        event Action OnNewExercise;

        /// <summary>
        /// Creates a new exercise template.
        /// </summary>
        void CreateExerciseTemplate();

        /// <summary>
        /// Saves the current exercise template to a path;
        /// </summary>
        void SaveExerciseTemplate();

        /// <summary>
        /// loads an exercise template from path.
        /// </summary>
        /// <param name="path"></param>
        void LoadExerciseTemplate(string path);

       /// <summary>
       /// Gets an array of param names from the datasources.
       /// </summary>
       /// <param name="paramToPopulate"></param>
       /// <returns></returns>
        string[] GetParamValues(string paramToPopulate);

        /// <summary>
        /// Set a parameter to this TM instance.
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="value"></param>
        /// <param name="sharedKey"></param>
        void AddExerciseParam(string paramName, string value, bool sharedKey = true);

        /// <summary>
        /// Gets a parameter value from the exercise settings;
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        string GetExerciseParam(string paramName);

        /// <summary>
        /// Defines the evaluation mode of the exercise.
        /// </summary>
        /// <param name="objetives"></param>
        /// <param name="points"></param>
        /// <param name="evaluation"></param>
        void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation);

        /// <summary>
        /// Validates the exercise before saving.
        /// </summary>
        /// <returns></returns>
        int ValidateExercise();

        /// <summary>
        /// Returns the first wrong entry in the exercise template based on the error id.
        /// </summary>
        /// <param name="errorId"></param>
        /// <returns></returns>
        string FirstWrongItem(int errorId);

        /// <summary>
        /// Returns a locution by alias.
        /// </summary>
        /// <param name="alias"></param>
        /// <returns></returns>
        global::TrainingManager.TMText GetLocution(string alias);
    }
}
