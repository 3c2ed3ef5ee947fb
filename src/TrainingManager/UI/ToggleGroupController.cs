/*
 * Turns one exercise parameter, named by ParamToPopulate, into a group of toggles and keeps the
 * editor service's value for it in sync with their state. At injection it subscribes to service
 * and dialog events and creates one toggle per allowed value from ToggleItem under ChildPanel,
 * naming each toggle after its value and linking its ExerciseToggle back to this controller. A
 * loaded template turns on the toggles whose names appear among the parameter's values, a new
 * exercise clears them and applies the default, and a converted exercise applies the default only
 * when none is on. User selections come back through HandleSelectedExerciseParameter.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using Leap.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AGXUnity.IO;
using Ionic.Zip;
using System.Linq;
using AwesomeTechnologies.VegetationStudioPro;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Maps an icon key, the Value of a parameter value definition, to the sprite SetToggleIcon
    /// puts on that option.
    /// </summary>
    [Serializable]
    public class ToggleIconDictionary : SerializableDictionary<string, Sprite> { }

    public class ToggleGroupController : MonoBehaviour
    {
        #region Inspector / Properties

        [HeaderAttribute("Exercise Parameter")]
        public string ParamToPopulate = "";

        [HeaderAttribute("Toggle Properties")]
        public GameObject ChildPanel;
        public Toggle ToggleItem;
        public ToggleGroup ToggleGroup;
        public TextMeshProUGUI TitleText;

        [SerializeField]
        private ToggleIconDictionary toggleIconDic;

        /// <summary>
        /// Option chosen by SetDefaultValue; an index past the end falls back to option 0.
        /// </summary>
        [SerializeField]
        private int defaultOptionIndex = 0;

        public ToggleGroupEvent OnToggleValueChanged;
        public ExerciseParameterEvent OnSelectedEvent;

        public bool forceInit = false;

        #endregion

        #region Private fields

        /// <summary>
        /// Passed as the third argument of every AddExerciseParam call made here.
        /// </summary>
        public bool SharedKey = true;

        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
        private ILocalizationService _localizationService;
        private IConfiguration _configuration;
        private TMDialogManager _dialogManager;

        /// <summary>
        /// Filled only by FillParamValues; Options returns this same list, not a copy.
        /// </summary>
        private List<Toggle> options = new List<Toggle>();

        #endregion

        #region Properties
        
        public bool disableOnLoadExercise = false;
        
        public List<Toggle> Options
        {
            get
            {
                return options;
            }
        }

        #endregion

        #region Binding / Lifecycle

        private void Awake()
        {
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IConfiguration configuration, ILocalizationService localizationService, TMDialogManager dialogManager)
        {
            _trainingManagerGlobalService = tmGlobalService;
            _configuration = configuration;
            _localizationService = localizationService;
            _dialogManager = dialogManager;

            // Init runs from injection, so subscriptions and options are in place without waiting
            // for Awake.
            this.Init();
        }

        private void Init()
        {
            // Start listening for exercise actions
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise += HandleOnNewExercise;

            _dialogManager.ExerciseConverted += HandleOnConvertExercise;

            FillParamValues();
        }

        private void OnDestroy()
        {
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise -= HandleOnNewExercise;

            _dialogManager.ExerciseConverted -= HandleOnConvertExercise;
        }

        private void HandleOnNewExercise()
        {
            Refresh();
            this.SetDefaultValue();
        }

        private void HandleOnConvertExercise()
        {
            bool hasInit = false;

            foreach (Toggle item in options)
            {
                if (item.isOn)
                {
                    hasInit = true;
                    break;
                }
            }

            if (!hasInit)
            {
                this.SetDefaultValue();
            }
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            // Walks ChildPanel's children rather than options, so every child must carry a Toggle.
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                var child = ChildPanel.transform.GetChild(i);
                var toggle = child.GetComponent<Toggle>();

                // A toggle turns on when a parameter with this key lists its name, the value it
                // was given in FillParamValues; each match is also written back to the service.
                var param = _trainingManagerGlobalService.Exercise.Parameters.FirstOrDefault(x => x.key == ParamToPopulate && x.values.Contains(toggle.name));

                if (param != null)
                {
                    toggle.isOn = true;
                    _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, toggle.name, SharedKey);
                }
                else
                {
                    toggle.isOn = false;
                }

                // Locks toggles after a load; Refresh, called for a new exercise, makes them
                // interactable again.
                if(disableOnLoadExercise)
                {
                    toggle.interactable = false;
                }
            }
        }

        #endregion

        #region Public methods

        public void Refresh()
        {
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {                
                var child = ChildPanel.transform.GetChild(i);
                var toggle = child.GetComponent<Toggle>();
                toggle.interactable = true;
                toggle.isOn = false;                
            }
        }

        private void SetDefaultValue()
        {
            // Does nothing when the service has no values for this parameter or no options were
            // built.
            if (_trainingManagerGlobalService.GetParamValues(ParamToPopulate) != null && ObjectUtil.IsNotNull(options) && options.Count > 0)
            {
                int index = 0;

                // With 3 options and defaultOptionIndex 5, option 0 is turned on and its name is
                // stored.
                if (options.Count > defaultOptionIndex)
                {
                    options[defaultOptionIndex].isOn = true;
                    index = defaultOptionIndex;
                }
                else
                {
                    options[0].isOn = true;
                }

                _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, options[index].name, SharedKey);
            }
        }

        private void FillParamValues()
		{
            options.Clear();

            int i = 0;
            var data = _trainingManagerGlobalService.GetParamValues(ParamToPopulate);
            
            if (data != null)
            {
                foreach (var paramValue in data)
                {
                    // Looks up the value's definition in OriginalSimParametersDB for its localized
                    // title and icon key.
                    ExerciseParamValue epv = _configuration.OriginalSimParametersDB.GetParamByID(ParamToPopulate).GetValue(paramValue);

                    Toggle toggle = Instantiate(ToggleItem, ChildPanel.transform);

                    toggle.isOn = false;
                    // The toggle's name carries the raw parameter value; the load handler and
                    // SetDefaultValue read it back as the value to store.
                    toggle.name = paramValue;
                    toggle.group = ToggleGroup;

                    options.Add(toggle);

                    ExerciseToggle exerciseToggle = toggle.GetComponent<ExerciseToggle>();
                    exerciseToggle.ToggleGroupController = this;
                    exerciseToggle.ParamName = paramValue;

                    toggle.GetComponentInChildren<TextMeshProUGUI>().text = _localizationService.Get(epv.Title);

                    SetToggleIcon(exerciseToggle.Icon, epv.Value);
                    i++;
                }
            }
            else
            {
                // With no values for the parameter the whole group hides itself;
                // ParamGroupController then finds no active ToggleGroupController in that group.
                gameObject.SetActive(false);
            }
        }

        private void SetToggleIcon(Image toggleIcon, string icon)
        {
            // Missing or unknown icon keys leave the prefab's sprite unchanged.
            if (!string.IsNullOrEmpty(icon) && toggleIconDic.ContainsKey(icon))
            {
                toggleIcon.sprite = toggleIconDic[icon];
            }
        }

        public void HandleSelectedExerciseParameter(string paramName, bool selected)
        {
            if (string.IsNullOrEmpty(ParamToPopulate) || string.IsNullOrEmpty(paramName))
            {
                return;
            }

            // The value is stored whether selected is true or false; listeners such as the summary
            // panel are then told to refresh.
            _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, paramName, SharedKey);

            OnToggleValueChanged?.Invoke(this);

            // Only a selection looks up the value definition and raises OnSelectedEvent with it
            // and true.
            if (selected)
            {
                ExerciseParamValue epv = _configuration.OriginalSimParametersDB.GetParamByID(ParamToPopulate).GetValue(paramName);
                OnSelectedEvent.Invoke(epv, true);
            }
        }

        /// <summary>
        /// Counts toggles in options that are on; toggles under ChildPanel that did not come from
        /// FillParamValues are not counted.
        /// </summary>
        public int CountActiveToggles()
        {
            int activeCount = 0;
            foreach (Toggle item in options)
            {
                if (item.isOn)
                    activeCount++;
            }
            return activeCount;
        }

        #endregion
    }
}
