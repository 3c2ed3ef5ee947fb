/*
 * Loads a Training Manager exercise template for the simulator and keeps it until Clear, so
 * GetObjectives can answer from it. SelectTMFile lets the user choose the .tm file the simulator
 * runs, copies it into the TrainingManager folder relative to the working directory, and stores
 * that path in the context.
 */
using System.Collections.Generic;
using System.IO;
using SFB;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Runs Training Manager exercises in the simulator. A Training Manager file (.tm) holds an exercise template
    /// with its Training Manager exercise; the file the simulator runs directly is kept in the folder
    /// "TrainingManager".
    /// </summary>
    public class TrainingManagerGlobalService : ITrainingManagerGlobalService
    {
        private const string TMFolder = "TrainingManager";
        private const string TMExtension = "tm";

        [Inject] private IContextService context;
        [InjectOptional] private IStandaloneFileBrowser fileBrowser;

        private readonly string logTag = typeof(TrainingManagerGlobalService).Name;
        private IExerciseTemplate currentExercise;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public IExerciseTemplate LoadExercise(string path)
        {
            // Loading replaces the kept exercise, and GetObjectives reads from the new one.
            currentExercise = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();
            Debug.Log($"{logTag} Training Manager exercise loaded: {path}");
            return currentExercise;
        }

        public List<global::TrainingManager.TMGoal> GetObjectives()
        {
            // Returns an empty list, not null, when nothing is loaded or the template has no
            // Training Manager exercise.
            if (currentExercise == null || currentExercise.TrainingManagerExercise == null)
            {
                return new List<global::TrainingManager.TMGoal>();
            }
            return currentExercise.TrainingManagerExercise.Goals;
        }

        /// <summary>
        /// The chosen file replaces the one of the folder "TrainingManager" and becomes the context's TMFilePath.
        /// </summary>
        public void SelectTMFile()
        {
            if (fileBrowser == null)
            {
                Debug.LogError($"{logTag} No file browser to choose a Training Manager file");
                return;
            }

            var extensions = new[] { new ExtensionFilter { Name = "Training Manager", Extensions = new[] { TMExtension } } };
            var selected = fileBrowser.OpenFilePanel("Training Manager", TMFolder, extensions, false);
            // A cancelled or empty choice changes nothing.
            if (selected == null || selected.Length == 0 || string.IsNullOrEmpty(selected[0]))
            {
                return;
            }

            // The destination stays relative: a chosen file a.tm becomes TrainingManager/a.tm,
            // with the platform's separator.
            Directory.CreateDirectory(TMFolder);
            var destination = Path.Combine(TMFolder, Path.GetFileName(selected[0]));
            // When the chosen file already is that copy, nothing is deleted or copied. Otherwise
            // every .tm file in the folder is deleted first, so the folder ends up holding only
            // the new one.
            if (Path.GetFullPath(selected[0]) != Path.GetFullPath(destination))
            {
                foreach (var previous in Directory.GetFiles(TMFolder, "*." + TMExtension))
                {
                    File.Delete(previous);
                }
                File.Copy(selected[0], destination, true);
            }
            // Set in both cases, so the context always names the file inside the folder.
            context.SetVariableValue(ContextParamKeys.PARAM_TM_FILE, destination);
            Debug.Log($"{logTag} Training Manager file selected: {destination}");
        }

        public void Clear()
        {
            currentExercise = null;
        }
    }
}
