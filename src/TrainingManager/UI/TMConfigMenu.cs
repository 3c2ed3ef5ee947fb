using System.IO;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Configuration menu of the Training Manager: starts a new exercise, saves the exercise being configured and
    /// opens the scene editor on it (the simulation scene, whose orchestrator loads the exercise the editor holds).
    /// </summary>
    public class TMConfigMenu : MonoBehaviour
    {
        [SerializeField]
        private string editorScene = "SimulationScene";

        [Inject]
        private ITrainingManagerEditorGlobalService _tmGlobalService;

        [Inject]
        private IContextService _context;

        /// <summary> The exercise was saved before: saving it replaces its file </summary>
        public bool SaveWarning
        {
            get { return !string.IsNullOrEmpty(_tmGlobalService.ExercisePath) && File.Exists(_tmGlobalService.ExercisePath); }
        }

        /// <summary> Starts a new exercise, which the wizard's pages configure </summary>
        public void NewExercise()
        {
            _tmGlobalService.CreateExerciseTemplate();
        }

        public void SaveExerciseTemplate()
        {
            _tmGlobalService.SaveExerciseTemplate();
        }

        public void LaunchNewExercise()
        {
            _context.SetVariableValue("TMFilePath", _tmGlobalService.ExercisePath);
            gameObject.SetActive(false);
            SceneManager.LoadScene(editorScene, LoadSceneMode.Additive);
        }
    }
}
