/*
 * Ties a clickable toggle to a named exercise parameter and reports clicks to an optional
 * ToggleGroupController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TrainingManager.UI
{
    public class ExerciseToggle : MonoBehaviour
    {
        [HideInInspector]
        public ToggleGroupController ToggleGroupController = null;

        public Toggle Toggle;

        public string ParamName;

        public Image Icon;

        public TextMeshProUGUI Label;

        /// <summary>
        /// Does nothing without a group controller or when the toggle is not interactable. A toggle
        /// that is off reports a deselection only while CountActiveToggles is above zero; otherwise
        /// it is forced back on. A toggle that is on reports a selection.
        /// </summary>
        public void OnPointerClick()
        {
            if (ObjectUtil.IsNotNull(ToggleGroupController) && Toggle.interactable)
            {
                if (!Toggle.isOn)
                {
                    int n = ToggleGroupController.CountActiveToggles();
                    if (n > 0)
                    {
                        ToggleGroupController.HandleSelectedExerciseParameter(ParamName, false);
                    }
                    else
                    {
                        //Una fila no puede estar sin ningún toggle seleccionado
                        Toggle.isOn = true;
                    }
                }
                else
                {
                    ToggleGroupController.HandleSelectedExerciseParameter(ParamName, true);
                }
            }
        }
    }
}
