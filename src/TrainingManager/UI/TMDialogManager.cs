using System;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Dialogs of the Training Manager about the exercise loaded: an exercise made for another product than the one
    /// the Training Manager edits is offered to be converted to it; once converted, ExerciseConverted tells the
    /// configuration panels to check their values again.
    /// </summary>
    public class TMDialogManager : MonoBehaviour
    {
        public event Action ExerciseConverted;

        [SerializeField]
        private TMRuntimeDialog runtimeDialog;

        [SerializeField]
        private string convertTitle;

        [SerializeField]
        private string convertSubtitle;

        [SerializeField]
        private string convertQuestion;

        [Inject]
        private ITrainingManagerEditorGlobalService _tmGlobalService;

        [Inject]
        private IConfiguration _configuration;

        [Inject]
        private ILocalizationService _localization;

        private void Start()
        {
            _tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
        }

        private void OnDestroy()
        {
            _tmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            TmExercise exercise = _tmGlobalService.Exercise.TrainingManagerExercise;
            if (string.Equals(exercise.Product, _configuration.TMBaseProduct, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            runtimeDialog.ShowDialog(_localization.Get(convertTitle), _localization.Get(convertSubtitle), _localization.Get(convertQuestion), ConvertExercise, () => { });
        }

        private void ConvertExercise()
        {
            _tmGlobalService.Exercise.TrainingManagerExercise.Product = _configuration.TMBaseProduct;
            if (ObjectUtil.IsNotNull(ExerciseConverted))
            {
                ExerciseConverted();
            }
        }
    }
}
