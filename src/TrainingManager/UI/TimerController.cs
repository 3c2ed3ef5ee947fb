using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Time limit of the exercise in the configuration wizard: infinite (0) or a number of minutes, written to the
    /// exercise (in seconds) whenever the user changes it.
    /// </summary>
    public class TimerController : MonoBehaviour
    {
        [SerializeField]
        private Toggle infiniteTimeToggle;

        [SerializeField]
        private TMP_InputField minutesInputField;

        [Inject]
        private ITrainingManagerEditorGlobalService _tmGlobalService;

        private void Awake()
        {
            infiniteTimeToggle.onValueChanged.AddListener(isOn => SetExerciseTime());
            minutesInputField.onEndEdit.AddListener(text => SetExerciseTime());
        }

        /// <summary> Shows the time limit of the exercise </summary>
        public void CheckToggle()
        {
            int time = _tmGlobalService.Exercise.ExerciseTime;
            minutesInputField.text = time == 0 ? string.Empty : (time / 60).ToString();
            minutesInputField.interactable = time != 0;
            infiniteTimeToggle.isOn = time == 0;
        }

        public void SetExerciseTime()
        {
            int minutes;
            if (!int.TryParse(minutesInputField.text, out minutes) || infiniteTimeToggle.isOn)
            {
                minutes = 0;
            }
            _tmGlobalService.Exercise.ExerciseTime = Mathf.Max(0, minutes) * 60;
            minutesInputField.interactable = !infiniteTimeToggle.isOn;
        }
    }
}
