/*
 * Links one Toggle to the exercise parameter named ParamName, stored as ACTIVATE or DEACTIVATE.
 */
using TellaDor.Services;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    [RequireComponent(typeof(Toggle))]
    public class StaticExerciseToggle : MonoBehaviour
    {
        private ITrainingManagerEditorGlobalService _tmService;
        /// <summary>
        /// Parameter key, compared case-insensitively on load and sent as given on change.
        /// </summary>
        public string ParamName;

        #region Binding / Lifecycle

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            _tmService = tgc;
            _tmService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
        }

        private void OnDestroy()
        {
            _tmService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
        }

        #endregion

        #region Private methods

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            // Keys are matched ignoring case; with no matching parameter the toggle keeps its
            // current state.
            var param = _tmService.Exercise.Parameters.FirstOrDefault(x => x.key.Equals(ParamName, System.StringComparison.OrdinalIgnoreCase));

            if (param != null)
            {
                // Any value other than ACTIVATE, in any case, turns the toggle off.
                GetComponent<Toggle>().isOn = param.value.Equals("ACTIVATE", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion

        #region Public methods

        public void HandleToggleEvent(bool selected)
        {
            // Writes ACTIVATE when selected and DEACTIVATE otherwise, the values the load handler
            // reads back.
            _tmService.AddExerciseParam(ParamName,
                                        selected ? "ACTIVATE" : "DEACTIVATE",
                                        true);
        }

        #endregion
    }
}
