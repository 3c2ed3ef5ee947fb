/*
 * Edits an exercise's global title, description and preview image through the concrete editor
 * service, and validates them before saving. Handlers subscribed in Construct react to service
 * events: a new exercise resets the fields and stores empty locutions under the internal keys, and
 * a loaded template resolves stored locution keys into input text and reloads the image. SetTitle
 * and SetDescription push the current input text to the service under the internal variable names,
 * and CheckRequiredFields calls them for filled fields while collecting labels for empty ones into
 * a warning popup.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.IO;
using TMPro;
using TrainingManager.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class GlobalExerciseParamsController : MonoBehaviour
    {
        #region Inspector / Properties

        // ========= Title Parameter =========
        [Header("Title")]
        public string DefaultTitleText = "Locution_1187";
        public string TitleInternVariable = "main_title";
        public int TitleCharLimit = 50;

        public TMP_InputField TitleInputField;
        public TextMeshProUGUI TitleVariableText;

        // ========= Description Parameter =========
        [Header("Description")]
        public string DefaultDescriptionText = "Locution_1189";
        public string DescriptionInternVariable = "main_desc";
        public int DescriptionCharLimit = 600;

        public TMP_InputField DescriptionInputField;
        public TextMeshProUGUI DescriptionVariableText;

        // ========= Time limit Parameter =========
        [Header("Time Limit")]
        public TimerController Timer;

        // ========= Image Parameter =========
        [Header("Profile Image")]
        public Image PreviewImage;
        public GameObject PreviewImagePlaceholder;

        // ========= Required field popup =========
        [Header("Required Fields Popup")]
        [SerializeField]
        private TMRuntimeDialog runtimeDialog;
        [SerializeField]
        private string popupTitle = "hud_not_available_title";
        [SerializeField]
        private string popupSubtitle = "locution_1586";

        #endregion

        #region Private fields

        private ITrainingManagerEditorGlobalService _itmGlobalService;
        /// <summary>
        /// Same object as _itmGlobalService cast to the concrete type, which exposes Title,
        /// Description, GetLocution and the other members used here; it is null if the injected
        /// service is of another type.
        /// </summary>
        private TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService _tmGlobalService;
        private ILocalizationService _localization;

        #endregion

        #region Binding / LifeCycle

        private void Awake()
        {
            // Shows the internal keys in the labels and caps input length, at 50 and 600
            // characters with the defaults.
            TitleVariableText.text = TitleInternVariable;
            TitleInputField.characterLimit = TitleCharLimit;

            DescriptionVariableText.text = DescriptionInternVariable;
            DescriptionInputField.characterLimit = DescriptionCharLimit;
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc, ILocalizationService loc)
        {
            _localization = loc;
            _itmGlobalService = tgc;
            // Subscribed at injection and removed in OnDestroy, so the handlers run for as long as
            // this component exists.
            _itmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _itmGlobalService.OnNewExercise += HandleOnNewExercise;
            _tmGlobalService = _itmGlobalService as TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService;
        }

        private void OnDestroy()
        {
            _itmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
            _itmGlobalService.OnNewExercise -= HandleOnNewExercise;
        }

        #endregion

        #region Private methods

        private void HandleOnNewExercise()
        {
            // Resets the service's title and description to the internal keys; the SetTitle and
            // SetDescription calls below then store empty text under those keys.
            _tmGlobalService.Title = TitleInternVariable;
            _tmGlobalService.Description = DescriptionInternVariable;
            TitleInputField.text = string.Empty;
            DescriptionInputField.text = string.Empty;

            this.SetTitle();
            this.SetDescription();

            // Returns the preview to its placeholder state, the same reset LoadImage begins with.
            PreviewImage.sprite = null;
            PreviewImage.gameObject.SetActive(false);
            PreviewImagePlaceholder.SetActive(true);

            Timer.CheckToggle();
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            // A load with no exercise leaves every field untouched.
            if (ObjectUtil.IsNull(_itmGlobalService.Exercise))
            {
                return;
            }

            // ========= Title =========
            if (_itmGlobalService.Exercise.Title != null && _itmGlobalService.Exercise.Title != string.Empty)
            {
                // Exercise.Title holds a locution key; when it resolves, the service keeps the
                // alias and the input shows the text, and when it does not, the input keeps its
                // previous text.
                TMText title = _tmGlobalService.GetLocution(_itmGlobalService.Exercise.Title);

                if (ObjectUtil.IsNotNull(title))
                {
                    _tmGlobalService.Title = title.Alias;
                    TitleInputField.text = title.Text;
                }
            }
            else
            {
                TitleInputField.text = string.Empty;
            }

            // ========= Description =========
            if (_itmGlobalService.Exercise.Description != null && _itmGlobalService.Exercise.Description != string.Empty)
            {
                // Same resolution as the title: alias to the service, text to the input, previous
                // text kept when the lookup fails.
                TMText description = _tmGlobalService.GetLocution(_itmGlobalService.Exercise.Description);

                if (ObjectUtil.IsNotNull(description))
                {
                    _tmGlobalService.Description = description.Alias;
                    DescriptionInputField.text = description.Text;
                }
            }
            else
            {
                DescriptionInputField.text = string.Empty;
            }

            Timer.CheckToggle();
            LoadImage();

        }


        #endregion

        #region Public methods

        public void SetTitle()
        {
            // Format text
            TitleInputField.text = TitleInputField.text.Trim();
            // Trailing dots and spaces are cut after trimming, so "  Drill 1.. " becomes "Drill 1"
            // before it is stored.
            TitleInputField.text = TitleInputField.text.TrimEnd(new char[] { '.', ' ' });

            _tmGlobalService.AddOrModifyExerciseLocution(TitleInternVariable, TitleInputField.text, true);
        }

        public void SetDescription()
        {
            _tmGlobalService.AddOrModifyExerciseLocution(DescriptionInternVariable, DescriptionInputField.text, true);
        }

        public void LoadImage()
        {
            // The preview is reset first, so a null path or a missing file leaves only the
            // placeholder visible.
            PreviewImage.sprite = null;
            PreviewImage.gameObject.SetActive(false);
            PreviewImagePlaceholder.SetActive(true);

            string path = _tmGlobalService.GetImagePath();

            if (path != null && File.Exists(path))
            {
                // The 2x2 size is temporary; LoadImage replaces it with the decoded file's
                // dimensions, and the sprite then covers the whole texture with a centered pivot.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(path));

                PreviewImage.sprite = Sprite.Create(
                    texture,
                    new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f));

                PreviewImage.gameObject.SetActive(true);
                PreviewImagePlaceholder.SetActive(false);
            }
        }

        public bool CheckRequiredFields()
        {
            // Collects localized labels of empty required fields; filled fields are written to the
            // service as a side effect.
            List<string> edited = new List<string>();

            if (TitleInputField.text == string.Empty)
            {
                edited.Add(_tmGlobalService.Localization.Get("Locution_1186"));
            }
            else
                SetTitle();       

            if (DescriptionInputField.text == string.Empty)
            {
                edited.Add( _tmGlobalService.Localization.Get("Locution_1188"));
            }
            else
                SetDescription();


            if (edited.Count>0)
            {
                string txt = _tmGlobalService.Localization.Get(popupSubtitle)+" ";
                // Joins labels with commas and ends with a period, so two missing fields produce
                // "<subtitle> <title label>, <description label>.".
                for (int i = 0; i <  edited.Count; i++)
                {
                    if (i == edited.Count-1)
                        txt = txt +  edited[i] + ".";
                    else
                        txt = txt + edited[i] + ", ";
                }
                this.ShowPopup(txt);
                return false;
            }           
            else
                return true;
        }


        private void ShowPopup(string warningText)
        {
            // popupTitle is passed as stored, unlike the subtitle, which CheckRequiredFields
            // localizes.
            runtimeDialog.ShowPopup(popupTitle, warningText, "", runtimeDialog.ErrorColor, runtimeDialog.ErrorSprite);
        }


        #endregion
    }
}
