/*
 * Drives a multi-page wizard. Previous and Next move one page at a time through Pages, disabling
 * the page left and enabling the one entered, then refresh the banner title, the button states and
 * whether the summary panel is visible. _currentPageIndex is the single position shared by all
 * navigation methods. When the global service reports a saved template, the save button shows a
 * two-second visual feedback. The controller also offers a quit confirmation.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Zenject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TellaDor;

namespace TrainingManager.UI
{
    public class WizardPagesController : MonoBehaviour
    {
        [FormerlySerializedAs("previous")]
        public Button PreviousButton;
        [FormerlySerializedAs("next")]
        public Button NextButton;
        public Button SaveButton;
        private Sprite saveButtonNormalSprite;
        public Button OpenEditorButton;
        [FormerlySerializedAs("pages")]
        public WizardPage[] Pages;
        [SerializeField]
        [FormerlySerializedAs("validationErrorEvent")]
        public ValidationError OnValidationError;
        [SerializeField]
        [FormerlySerializedAs("awakeEvent")]
        public AwakeEvent OnAwake;
        public GameObject SummaryPanel;

        [SerializeField] private Texture2D cursorTexture;
        [SerializeField] private Vector2 cursorHotspot = new Vector2(7, 7);

        [Header("Banner")]
        [SerializeField] private TextMeshProUGUI pageTitle;

        [Header("Popups")]
        [SerializeField] private TMRuntimeDialog runtimeDialog;

        /// <summary>
        /// Index into Pages of the visible page. Page 0 has no banner title and no summary.
        /// </summary>
        private int _currentPageIndex = 0;
        private WizardPage _currentWizardPage;
        private TrainingManagerEditorGlobalService _tmGlobal;

        [Inject]
        void Initialize(ITrainingManagerEditorGlobalService _trainingManagerGlobalService)
        {
            _tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
        }

        /// <summary>
        /// Shows the navigation buttons and syncs them and the banner with the current index. It
        /// also sets _currentWizardPage, which Advance and the click handlers rely on.
        /// </summary>
        public void Activate()
        {
            PreviousButton.gameObject.SetActive(true);
            NextButton.gameObject.SetActive(true);
            SaveButton.gameObject.SetActive(true);
            NextButton.interactable = _currentPageIndex + 1 < Pages.Length;
            PreviousButton.interactable = _currentPageIndex > 0;
            _currentWizardPage = Pages[_currentPageIndex];
            pageTitle.text = GetPageTitle();
        }

        /// <summary>
        /// Reads _tmGlobal, so injection must already have run. The save button's current sprite is
        /// stored here so the feedback coroutine can restore it.
        /// </summary>
        void Awake()
        {
            PreviousButton.onClick.AddListener(HandlePreviousButtonOnClick);
            NextButton.onClick.AddListener(HandleNextButtonOnClick);
            PreviousButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(false);
            SaveButton.gameObject.SetActive(false);
            saveButtonNormalSprite = SaveButton.image.sprite;
            _tmGlobal.OnSaveExerciseTemplateSuccess += HandleOnSave;

            if (OnAwake != null)
                OnAwake.Invoke();
        }

        private void OnDestroy()
        {
            _tmGlobal.OnSaveExerciseTemplateSuccess -= HandleOnSave;
        }

        /// <summary>
        /// Does nothing on the last page. Otherwise it steps the index forward by one, swaps which
        /// page is enabled, and refreshes the title, buttons, summary and cursor.
        /// </summary>
        public void Advance()
        {
            if (_currentPageIndex + 1 < Pages.Length)
            {
                string errorMessage;
                if (_currentWizardPage.Validate(out errorMessage))
                {
                    if (OnValidationError != null)
                        OnValidationError.Invoke(errorMessage);
                }

                if (_currentWizardPage != null)
                    _currentWizardPage.Enabled = false;

                _currentWizardPage = Pages[++_currentPageIndex];
                _currentWizardPage.Enabled = true;
                pageTitle.text = GetPageTitle();
                CheckAvailability();
                ShowSummary();

                Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
            }
        }

        /// <summary>
        /// A page that carries a GlobalExerciseParamsController advances only when its
        /// required-fields check passes; any other page advances directly.
        /// </summary>
        private void HandleNextButtonOnClick()
        {
            var requiredFields = _currentWizardPage.GetComponent<GlobalExerciseParamsController>();
            if (ObjectUtil.IsNotNull(requiredFields))
            {
                if (requiredFields.CheckRequiredFields())
                {
                    Advance();
                }
            }
            else
            {
                Advance();
            }
        }

        private void HandlePreviousButtonOnClick()
        {
            if (_currentPageIndex >= 0)
            {
                if (_currentWizardPage != null)
                    _currentWizardPage.Enabled = false;

                _currentWizardPage = Pages[--_currentPageIndex];
                _currentWizardPage.Enabled = true;
                pageTitle.text = GetPageTitle();
                CheckAvailability();
                ShowSummary();
            }
        }

        /// <summary>
        /// Next is both disabled and hidden on the last page, while Previous is only disabled on
        /// the first.
        /// </summary>
        private void CheckAvailability()
        {
            NextButton.interactable = _currentPageIndex + 1 < Pages.Length;
            NextButton.gameObject.SetActive(NextButton.interactable);
            PreviousButton.interactable = _currentPageIndex > 0;
        }

        /// <summary>
        /// Visible from the third page (index 2) onward.
        /// </summary>
        private void ShowSummary()
        {
            SummaryPanel.SetActive(_currentPageIndex > 1);
        }

        public void ShowClosePopup()
        {
            var title = _tmGlobal.Localization.Get("hud_not_available_title");
            var content = _tmGlobal.Localization.Get("locution_1587");
            // Confirming quits the application; cancelling closes the dialog.
            runtimeDialog.ShowDialog(title, content, "", Quit, runtimeDialog.Close);
        }

        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Builds the banner from a localized prefix, the position and the localized page title.
        /// Page 0 is left out of the count: with 5 pages, index 2 gives " 2/4: " between the prefix
        /// and the title.
        /// </summary>
        private string GetPageTitle()
        {
            if (_currentPageIndex == 0)
                return "";
            string firstpart = _tmGlobal.Localization.Get("locution_0998");
            string page = " " + _currentPageIndex + "/" + (Pages.Length - 1) + ": ";
            string title = _tmGlobal.Localization.Get(_currentWizardPage.Title);

            return firstpart + page + title;
        }

        private void HandleOnSave()
        {
            StartCoroutine(ShowSaveFeedback(2));
        }

        /// <summary>
        /// Shows the disabled sprite for waitTime seconds (2 when called from HandleOnSave), then
        /// restores the sprite stored in Awake.
        /// </summary>
        IEnumerator ShowSaveFeedback(float waitTime)
        {
            SaveButton.image.sprite = SaveButton.spriteState.disabledSprite;
            yield return new WaitForSeconds(waitTime);
            SaveButton.image.sprite = saveButtonNormalSprite;
        }
    }

    /// <summary>
    /// Serializable so it can be wired in the inspector; it carries the validation message.
    /// </summary>
    [System.Serializable]
    public class ValidationError : UnityEvent<string>
    {

    }

    /// <summary>
    /// Parameterless event, wired in the inspector and raised at the end of Awake.
    /// </summary>
    [System.Serializable]
    public class AwakeEvent : UnityEvent
    {

    }
}
