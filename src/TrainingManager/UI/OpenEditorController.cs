/*
 * Gates the button that launches an exercise from the editor. It checks that no infraction costs
 * more points than the exercise's license total, asks for confirmation when the config menu flags
 * a save warning, and saves the template before launching.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TrainingManager.UI
{
    public class OpenEditorController : MonoBehaviour
    {
        [SerializeField]
        private TMRuntimeDialog runtimeDialog;

        [SerializeField]
        private TMConfigMenu tmConfigMenu;

        [Inject]
        private ITrainingManagerEditorGlobalService tmGlobal;

        [Inject]
        private ILocalizationService localization;

        private void Awake()
        {
            // The Button lives on this same GameObject, so this hides the controller's own object
            // until something else activates it.
            gameObject.GetComponent<UnityEngine.UI.Button>().gameObject.SetActive(false);
        }

        public void OpenEditor()
        {
            if (CheckRequiredConditions())
            {
                if (tmConfigMenu.SaveWarning)
                {
                    ShowSaveWarning();
                }
                else
                {
                    LaunchExercise();
                }
            }
            else
            {
                ShowInfractionsPopup();
            }
        }

        private void LaunchExercise()
        {
            tmConfigMenu.SaveExerciseTemplate();
            tmConfigMenu.LaunchNewExercise();
        }

        /// <summary>
        /// Fails as soon as one infraction's Points exceed TotalLicensePoints, for example 15
        /// against a total of 12. Equal points pass, and so does a null infraction list.
        /// </summary>
        private bool CheckRequiredConditions()
        {
            var infractions = tmGlobal.Exercise.TrainingManagerExercise.Infractions;
            var totalLicensePoints = tmGlobal.Exercise.TrainingManagerExercise.TotalLicensePoints;

            if (ObjectUtil.IsNotNull(infractions))
            {
                foreach (var exerciseInfraction in infractions)
                {
                    if (exerciseInfraction.Points > totalLicensePoints)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void ShowInfractionsPopup()
        {
            var title = localization.Get("hud_not_available_title");
            var content = localization.Get("locution_1702");
            runtimeDialog.ShowPopup(title, content, "", runtimeDialog.ErrorColor, runtimeDialog.ErrorSprite);
        }

        private void ShowSaveWarning()
        {
            var title = localization.Get("hud_not_available_title");
            var warning = localization.Get("locution_1936");
            var question = localization.Get("locution_1937");
            // Confirming launches the exercise; the cancel callback does nothing.
            runtimeDialog.ShowDialog(title, warning, question, LaunchExercise, () => { });
        }
    }
}
