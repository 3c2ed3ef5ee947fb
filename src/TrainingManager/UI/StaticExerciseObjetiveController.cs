/*
 * Mirrors the exercise's three evaluation-mode flags in three toggles and writes any toggle change
 * back to the service as the full set of flags. Template loads only cache the flags in private
 * fields, which Awake applies; Refresh reads them straight from the exercise instead, detaching
 * the listeners while it sets the toggles.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class StaticExerciseObjetiveController : MonoBehaviour
    {
        private ITrainingManagerEditorGlobalService _tmService;

        public Toggle Objectives;
        public Toggle Points;
        public Toggle Evaluation;

        /// <summary>
        /// Cached by the template-load handler; read only in Awake.
        /// </summary>
        private bool _objetiveState;
        private bool _pointState;
        private bool _evaluationState;

        private void Awake()
        {
            AddTogglesListeners();

            // Listeners are attached before these assignments, so any toggle whose value changes
            // here calls HandleToggleEvent.
            Objectives.isOn = _objetiveState;
            Points.isOn = _pointState;
            Evaluation.isOn = _evaluationState;
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            _tmService = tgc;
            _tmService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            _objetiveState = _tmService.Exercise.TrainingManagerExercise.EvaluationModeObjetives;
            _pointState = _tmService.Exercise.TrainingManagerExercise.EvaluationModePoints;
            _evaluationState = _tmService.Exercise.TrainingManagerExercise.EvaluationModeEvaluation;
        }

        public void Refresh()
        {
            if (ObjectUtil.IsNull(_tmService.Exercise))
            {
                return;
            }

            // Detaching first keeps these programmatic isOn changes from writing back to the
            // service through HandleToggleEvent.
            DestroyTogglesListeners();

            Objectives.isOn = _tmService.Exercise.TrainingManagerExercise.EvaluationModeObjetives;
            Points.isOn = _tmService.Exercise.TrainingManagerExercise.EvaluationModePoints;
            Evaluation.isOn = _tmService.Exercise.TrainingManagerExercise.EvaluationModeEvaluation;

            AddTogglesListeners();
        }

        public void HandleToggleEvent(bool selected)
        {
            // The selected argument is ignored; all three current states are sent together, so
            // each change overwrites the whole mode.
            _tmService.SetTrainingManagerEvaluationMode(Objectives.isOn, Points.isOn, Evaluation.isOn);
        }

        #region Binding / LifeCycle

        private void OnDestroy()
        {
            _tmService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;

            // Also detaches the toggle listeners added in Awake or Refresh.
            DestroyTogglesListeners();
        }

        private void AddTogglesListeners()
        {
            Objectives.onValueChanged.AddListener(HandleToggleEvent);
            Points.onValueChanged.AddListener(HandleToggleEvent);
            Evaluation.onValueChanged.AddListener(HandleToggleEvent);
        }

        private void DestroyTogglesListeners()
        {
            Objectives.onValueChanged.RemoveListener(HandleToggleEvent);
            Points.onValueChanged.RemoveListener(HandleToggleEvent);
            Evaluation.onValueChanged.RemoveListener(HandleToggleEvent);
        }

        #endregion

    }
}
