/*
 * Holds the exercise template the editor works on, together with everything that is swapped along
 * with it. CreateExerciseTemplate and LoadExerciseTemplate both end in SetExercise, which stores
 * the template, its path and its locutions. SetExercise also re-initialises every item, script,
 * goal and infraction manager on the new template before OnNewExercise or
 * OnLoadExerciseTemplateSuccess is raised. SaveExerciseTemplate picks a path on the first save,
 * has the item managers save their scripts, deletes queued script files no longer used, then
 * writes the template and its locutions. Parameters and locutions are edited in place on the
 * current template and locution set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TrainingManager;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Global service of the Training Manager editor. It keeps the exercise template being edited, its locutions and
    /// the editors of its items, and creates, loads and saves it: the template goes to a .tm file (the exercise
    /// templates XML, root ExercisesDB) under ./TrainingManager, the locutions beside it, the Mojo scripts in the
    /// exercise folder.
    /// </summary>
    public class TrainingManagerEditorGlobalService : ITrainingManagerEditorGlobalService
    {
        private const string TM_FOLDER = "TrainingManager";
        private const string TM_EXTENSION = ".tm";
        private const string LOCUTIONS_EXTENSION = ".locutions.xml";
        // Root of the exercise folders where MojoSharp.IO.FileIO keeps the scripts
        private const string SCRIPTS_ROOT = "TrainingManager/Scripts";
        // Resource type of the preview image of the exercise
        private const int IMAGE_RESOURCE_TYPE = 0;

        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private ILocalizationService _localization;

        private readonly TrainingManagerEditorGoalsManager _goalsManager = new TrainingManagerEditorGoalsManager();
        private readonly TrainingManagerEditorInfractionsManager _infractionsManager = new TrainingManagerEditorInfractionsManager();
        /// <summary>
        /// Script file names queued by AddScriptToRemove; emptied on every save and whenever
        /// another exercise is set.
        /// </summary>
        private readonly List<string> _scriptsToRemove = new List<string>();
        private TMExerciseLocutions _locutions = new TMExerciseLocutions();

        /// <summary>
        /// The log tag uses the interface's name, not the class's.
        /// </summary>
        private readonly string logTag = typeof(ITrainingManagerEditorGlobalService).Name;

        #region IGlobalService
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            // DataSources is built from the configuration here and backs GetParamValues, so that
            // call needs the service to be initialised first.
            DataSources = new DataSources(_configuration);
            IsServiceReady = true;
            Debug.Log(logTag + " Training Manager editor ready");
            if (OnServiceReady != null) OnServiceReady(this);
        }
        #endregion

        public event Action OnLoadExerciseTemplateSuccess;
        public event Action OnSaveExerciseTemplateSuccess;
        public event Action OnNewExercise;

        public DataSources DataSources { get; private set; }
        public ExerciseTemplate Exercise { get; private set; }
        public string ExercisePath { get; private set; }

        public IConfiguration Configuration { get { return _configuration; } }
        public ILocalizationService Localization { get { return _localization; } }

        public TrainingManagerEditorAssetsManager TMAssetsManager { get; } = new TrainingManagerEditorAssetsManager();
        public TrainingManagerEditorLogSimAssetsManager TMLogSimAssetsManager { get; } = new TrainingManagerEditorLogSimAssetsManager();
        public TrainingManagerEditorTriggersManager TMTriggersManager { get; } = new TrainingManagerEditorTriggersManager();
        public TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; } = new TrainingManagerEditorSpawnPointsManager();
        public TrainingManagerEditorPalletsManager TMPalletsManager { get; } = new TrainingManagerEditorPalletsManager();
        /// <summary>
        /// Both script managers are the same class; the selector tells each one which script list
        /// of the Training Manager exercise it edits.
        /// </summary>
        public TrainingManagerEditorScriptsManager TMRuntimeScriptsManager { get; } = new TrainingManagerEditorScriptsManager(tm => tm.RuntimeScripts);
        public TrainingManagerEditorScriptsManager TMUserVehicleScriptsManager { get; } = new TrainingManagerEditorScriptsManager(tm => tm.UserVehicleScripts);

        /// <summary> Alias of the locution with the title of the exercise </summary>
        public string Title
        {
            // Needs an exercise: before CreateExerciseTemplate or LoadExerciseTemplate, Exercise
            // is null.
            get { return Exercise.Title; }
            set { Exercise.Title = value; }
        }

        /// <summary> Alias of the locution with the description of the exercise </summary>
        public string Description
        {
            get { return Exercise.Description; }
            set { Exercise.Description = value; }
        }

        #region Exercise template
        public void CreateExerciseTemplate()
        {
            // A fresh GUID becomes the id, which also names the .tm file on the first save.
            ExerciseTemplate exercise = new ExerciseTemplate(Guid.NewGuid().ToString(), string.Empty, string.Empty);
            exercise.ExerciseTime = BaseExerciseConfiguration.DEFAULT_EXERCISE_DURATION_INT;
            exercise.TrainingManagerExercise.Product = _configuration.TMBaseProduct;
            exercise.TrainingManagerExercise.Country = _configuration.Country;
            exercise.TrainingManagerExercise.Language = _configuration.Language;
            // It starts with the parameters of the product's exercise (those the datasources offer), each at its value
            ExerciseTemplate productExercise;
            // Only the first product exercise is used, and only if the template database has it.
            // Otherwise the new exercise keeps the parameters its constructor gave it.
            if (_configuration.ProductExercises.Length > 0 && _configuration.ExerciseTemplatesDB.TryGetValue(_configuration.ProductExercises[0], out productExercise))
            {
                // Each parameter is copied under the same key, with its single value as the only
                // entry of values: key Weather with value Rain gives Param(Weather, [Rain]).
                exercise.Parameters = productExercise.Parameters.Select(param => new Param(param.key, new[] { param.value })).ToArray();
            }

            // A null path marks the exercise as not yet saved, so SaveExerciseTemplate will choose
            // the path.
            SetExercise(exercise, null, new TMExerciseLocutions());
            Debug.Log(logTag + " New exercise template " + exercise.Id);
            // The scene service clears its undo history on this event.
            if (OnNewExercise != null) OnNewExercise();
        }

        public void LoadExerciseTemplate(string path)
        {
            // If reading throws, the previous exercise stays set, since SetExercise has not run
            // yet.
            ExerciseTemplate exercise = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();

            SetExercise(exercise, path, LoadLocutions(path));
            Debug.Log(logTag + " Loaded exercise template " + path);
            if (OnLoadExerciseTemplateSuccess != null) OnLoadExerciseTemplateSuccess();
        }

        public void SaveExerciseTemplate()
        {
            if (ExercisePath == null)
            {
                // First save of a new exercise: the path becomes TrainingManager/<id>.tm, relative
                // to the working directory, and stays for later saves.
                Directory.CreateDirectory(TM_FOLDER);
                ExercisePath = Path.Combine(TM_FOLDER, Exercise.Id + TM_EXTENSION);
            }

            // Scripts are saved and unused ones removed before the template is written.
            TMAssetsManager.SaveScripts();
            TMLogSimAssetsManager.SaveScripts();
            TMTriggersManager.SaveScripts();
            TMSpawnPointsManager.SaveScripts();
            TMPalletsManager.SaveScripts();
            // Must follow the path choice above, since the scripts folder is named from
            // ExercisePath.
            RemoveScripts();

            // The file holds a database containing just this one template, keyed by its id.
            var templates = new Dictionary<string, ExerciseTemplate> { { Exercise.Id, Exercise } };
            ExerciseTemplateDB.SaveExerciseTemplateFile(new ExerciseTemplateDB(templates), ExercisePath);
            // Runs after the path is set, so even the first save writes the locutions.
            SaveLocutionsToFile();

            Debug.Log(logTag + " Saved exercise template " + ExercisePath);
            if (OnSaveExerciseTemplateSuccess != null) OnSaveExerciseTemplateSuccess();
        }

        private void SetExercise(ExerciseTemplate exercise, string path, TMExerciseLocutions locutions)
        {
            Exercise = exercise;
            ExercisePath = path;
            _locutions = locutions;
            // Queued removals belong to the previous exercise and are dropped.
            _scriptsToRemove.Clear();

            TMAssetsManager.Init(exercise);
            TMLogSimAssetsManager.Init(exercise);
            TMTriggersManager.Init(exercise);
            TMSpawnPointsManager.Init(exercise);
            TMPalletsManager.Init(exercise);
            TMRuntimeScriptsManager.Init(exercise);
            TMUserVehicleScriptsManager.Init(exercise);
            _goalsManager.Init(exercise);
            _infractionsManager.Init(exercise);

            // The object lists of the five item managers are emptied only after every manager has
            // been initialised on the new exercise.
            TMAssetsManager.ClearObjectList();
            TMLogSimAssetsManager.ClearObjectList();
            TMTriggersManager.ClearObjectList();
            TMSpawnPointsManager.ClearObjectList();
            TMPalletsManager.ClearObjectList();
        }

        /// <summary> 0 if the exercise can be saved, else the code of its first error </summary>
        public int ValidateExercise()
        {
            // Checks stop at the first non-zero code, in this order: assets, log-sim assets,
            // goals, infractions.
            int error = TMAssetsManager.Validate();
            if (error == 0) error = TMLogSimAssetsManager.Validate();
            if (error == 0) error = _goalsManager.Validate();
            if (error == 0) error = _infractionsManager.Validate();
            return error;
        }

        public string FirstWrongItem(int errorId)
        {
            // Only codes 21 and 22 name an item, taken from the assets and log-sim assets managers
            // respectively; any other code gives an empty string.
            switch (errorId)
            {
                case 21: return TMAssetsManager.FirstWrongItem();
                case 22: return TMLogSimAssetsManager.FirstWrongItem();
                default: return string.Empty;
            }
        }

        public string GetImagePath()
        {
            // The first resource of the image type is used; the result is null when the exercise
            // has none.
            TMResource image = Exercise.TrainingManagerExercise.Resources.FirstOrDefault(resource => resource.Type == IMAGE_RESOURCE_TYPE);
            return image == null ? null : image.Path;
        }
        #endregion

        #region Parameters
        public string[] GetParamValues(string paramToPopulate)
        {
            return DataSources.GetParamValues(paramToPopulate);
        }

        /// <summary>
        /// Sets a parameter of the exercise. With a shared key the parameter takes the value; otherwise the value is
        /// one of the parameter's values, and is added if missing or removed if present.
        /// </summary>
        public void AddExerciseParam(string paramName, string value, bool sharedKey = true)
        {
            // Edits a copy as a list and assigns it back as a new array at the end.
            List<Param> parameters = Exercise.Parameters.ToList();
            Param param = parameters.FirstOrDefault(p => p.key == paramName);

            if (param == null)
            {
                parameters.Add(new Param(paramName, new[] { value }));
            }
            else if (sharedKey)
            {
                // With a shared key the parameter keeps one value: values is replaced by the new
                // value and value is cleared.
                param.value = null;
                param.values = new[] { value };
            }
            else
            {
                List<string> values = param.values == null ? new List<string>() : param.values.ToList();
                // Toggles membership. With values [a, b], passing b leaves [a] and passing c gives
                // [a, b, c]; with [a], passing a empties the list and the parameter is removed.
                if (!values.Remove(value)) values.Add(value);

                if (values.Count == 0)
                {
                    parameters.Remove(param);
                }
                else
                {
                    param.value = null;
                    param.values = values.ToArray();
                }
            }

            Exercise.Parameters = parameters.ToArray();
        }

        public string GetExerciseParam(string paramName)
        {
            // Null when no parameter has the key.
            Param param = Exercise.Parameters.FirstOrDefault(p => p.key == paramName);
            return param == null ? null : param.value;
        }

        public void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation)
        {
            Exercise.TrainingManagerExercise.EvaluationModeObjetives = objetives;
            Exercise.TrainingManagerExercise.EvaluationModePoints = points;
            Exercise.TrainingManagerExercise.EvaluationModeEvaluation = evaluation;
        }
        #endregion

        #region Locutions
        public TMText GetLocution(string alias)
        {
            return _locutions.GetLocution(alias);
        }

        public List<TMText> GetLocutions()
        {
            return _locutions.Locutions;
        }

        public void AddOrModifyExerciseLocution(string alias, string text, bool locked)
        {
            // Locked is stored as the string "True" or "False".
            _locutions.ModifyLocution(new TMText { Alias = alias, Text = text, Locked = locked.ToString() });
        }

        public void DeleteLocution(string alias)
        {
            _locutions.RemoveLocution(alias);
        }

        /// <summary> Writes the locutions beside the exercise file (an exercise not saved yet writes them when saved) </summary>
        public void SaveLocutionsToFile()
        {
            if (ExercisePath != null)
            {
                TMExerciseLocutions.SaveFile(_locutions, LocutionsPath(ExercisePath));
            }
        }

        private TMExerciseLocutions LoadLocutions(string exercisePath)
        {
            string path = LocutionsPath(exercisePath);
            if (!File.Exists(path))
            {
                // A missing locutions file gives an empty set, so an exercise saved without
                // locutions still loads.
                return new TMExerciseLocutions();
            }

            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                return (TMExerciseLocutions)new XmlSerializer(typeof(TMExerciseLocutions)).Deserialize(stream);
            }
        }

        private static string LocutionsPath(string exercisePath)
        {
            // Replaces the .tm extension: TrainingManager/abc.tm gives
            // TrainingManager/abc.locutions.xml.
            return Path.ChangeExtension(exercisePath, LOCUTIONS_EXTENSION);
        }
        #endregion

        #region Scripts
        /// <summary> The script file goes when the exercise is saved, unless an item uses it again </summary>
        public void AddScriptToRemove(string fileName)
        {
            _scriptsToRemove.AddWithCheck(fileName);
        }

        private void RemoveScripts()
        {
            string folder = Path.GetFileName(ExercisePath);
            List<string> usedScripts = UsedScripts();

            foreach (string fileName in _scriptsToRemove)
            {
                string path = Path.Combine(SCRIPTS_ROOT, folder, fileName);
                // A queued file is kept if any item, runtime or user vehicle script list still
                // uses it; a file already gone is skipped.
                if (!usedScripts.Contains(fileName) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            // The queue is emptied even of kept files, so they are not checked again on a later
            // save.
            _scriptsToRemove.Clear();
        }

        private List<string> UsedScripts()
        {
            TmExercise tm = Exercise.TrainingManagerExercise;
            // Collects the file names from every script list of the Training Manager exercise as
            // they are at save time; duplicates only repeat a name.
            return tm.Assets.SelectMany(item => item.Scripts)
                .Concat(tm.LogSimAssets.SelectMany(item => item.Scripts))
                .Concat(tm.SpawnPoints.SelectMany(item => item.Scripts))
                .Concat(tm.Triggers.SelectMany(item => item.Scripts))
                .Concat(tm.Pallets.SelectMany(item => item.Scripts))
                .Concat(tm.RuntimeScripts)
                .Concat(tm.UserVehicleScripts)
                .Select(script => script.FileName)
                .ToList();
        }
        #endregion
    }
}
