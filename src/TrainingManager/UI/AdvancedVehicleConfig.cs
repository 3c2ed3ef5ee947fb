/*
 * Builds a panel of on/off toggles for optional vehicle equipment and keeps each toggle in sync
 * with a same-named parameter of the exercise held by the global editor service. Toggles are
 * created under ChildPanel in two ways: at injection time from the parameter values the service
 * knows, or later by GetVehicleParams from the chosen vehicle's capabilities. Each toggle's
 * GameObject name is its parameter key, and its state is stored as toggleOnValue or
 * toggleOffValue. Service and dialog events reset the toggles to defaults on a new exercise,
 * restore them from a loaded template, and fill in missing keys after a conversion.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class AdvancedVehicleConfig : MonoBehaviour
    {

        public GameObject ChildPanel;

        public Toggle ToggleItem;

        public TextMeshProUGUI TitleText;

        [SerializeField]
        private ToggleIconDictionary toggleIconDic;

        /// <summary>
        /// Raised with this component after a toggle change has been written to the exercise.
        /// </summary>
        public AdvancedConfigEvent OnToggleValueChanged;

        /// <summary>
        /// These are the stored parameter strings for the on and off states. They are serialized,
        /// so the inspector can override them, and every comparison in this class uses these fields
        /// rather than literal text.
        /// </summary>
        [SerializeField]
        private string toggleOnValue = "ACTIVATE";
        [SerializeField]
        private string toggleOffValue = "DEACTIVATE";

        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
        private ILocalizationService _localizationService;
        private IVehicleDatabaseService _vehicleDb;
        private TMDialogManager _dialogManager;

        void Awake()
        {
        }

        /// <summary>
        /// Unsubscribes from the events hooked in Construct. The null checks cover a component
        /// destroyed before injection ran.
        /// </summary>
        void OnDestroy()
        {
            if (_trainingManagerGlobalService != null)
            {
                _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
                _trainingManagerGlobalService.OnNewExercise -= HandleOnNewExercise;
            }
            if (_dialogManager != null)
            {
                _dialogManager.ExerciseConverted -= HandleOnExerciseConverted;
            }
        }

        /// <summary>
        /// Zenject calls this with the services. InitParams runs before the event subscriptions, so
        /// the first toggles are built before any load or reset handler is attached.
        /// </summary>
        [Inject]
        void Construct(ITrainingManagerEditorGlobalService trainingManagerGlobalService, IVehicleDatabaseService vehicleDb,
            ILocalizationService localizationService, TMDialogManager dialogManager)
        {
            _trainingManagerGlobalService = trainingManagerGlobalService;
            _vehicleDb = vehicleDb;
            _localizationService = localizationService;
            _dialogManager = dialogManager;

            InitParams();
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise += HandleOnNewExercise;
            _dialogManager.ExerciseConverted += HandleOnExerciseConverted;
        }

        private void HandleOnNewExercise()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// A toggle is switched on only when the exercise holds a parameter with the toggle's name
        /// and exactly toggleOnValue; a missing key or any other value switches it off. For
        /// example, {ABS, ACTIVATE} turns the ABS toggle on, while {ESP, DEACTIVATE} turns ESP off.
        /// Changing isOn also fires the listener added in AddToggleParam, which writes the
        /// parameter and raises OnToggleValueChanged.
        /// </summary>
        private void HandleOnLoadExerciseTemplateSuccess()
        {
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                if (_trainingManagerGlobalService.Exercise != null && _trainingManagerGlobalService.Exercise.Parameters != null)
                {
                    Toggle toggle = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();

                    Param parameter = _trainingManagerGlobalService.Exercise.Parameters.FirstOrDefault(x => x.key == toggle.name && x.value == toggleOnValue);
                    if (parameter != null)
                    {
                        toggle.isOn = true;
                        _trainingManagerGlobalService.AddExerciseParam(toggle.name, parameter.value);
                    }
                    else
                    {
                        toggle.isOn = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only toggles whose key is absent from the exercise parameters receive a default. Keys
        /// that are already present keep their current values.
        /// </summary>
        private void HandleOnExerciseConverted()
        {
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                //Select parameter with no value in exercise and set to default
                var toggle = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                var parameter = _trainingManagerGlobalService.Exercise.Parameters.FirstOrDefault(x => x.key == toggle.name);

                if (parameter == null)
                {
                    SetDefaultValue(toggle);
                }
            }
        }

        /// <summary>
        /// Rebuilds the panel from scratch for the vehicle named by the VEHICLE_TYPE parameter.
        /// Existing toggles are destroyed, then one toggle is added for each capability the vehicle
        /// database reports. The sequence of these checks becomes the child order under ChildPanel.
        /// </summary>
        public void GetVehicleParams()
        {
            TransformUtils.DestroyAllChildrens(ChildPanel.transform);
            string vehicle = _trainingManagerGlobalService.GetExerciseParam("VEHICLE_TYPE");

            if (_vehicleDb.GetByMenuKey(vehicle).Inclinometer())
            {
                AddToggleParam("INCLINOMETER", "locution_1144");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).SpeedLimiterOnBoard())
            {
                AddToggleParam("SPEED_LIMITER", "locution_0748");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).ParkingSensorOnBoard())
            {
                AddToggleParam("PARKING_SENSOR", "locution_0716");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).CruiseSpeedOnBoard())
            {
                AddToggleParam("CRUISE_SPEED", "locution_0752");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).BlindSpotOnBoardOnBoard())
            {
                AddToggleParam("BLIND_SPOT_SENSOR", "locution_0756");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).HasChainsAvailable())
            {
                AddToggleParam("CHAINS", "locution_1162");
            }


            if (_vehicleDb.GetByMenuKey(vehicle).ABS())
            {
                AddToggleParam("ABS", "locution_0719");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).ASR())
            {
                AddToggleParam("ASR", "locution_0718");
            }

            if (_vehicleDb.GetByMenuKey(vehicle).ESP())
            {
                AddToggleParam("ESP", "locution_0717");
            }
        }

        /// <summary>
        /// Clones the ToggleItem template under ChildPanel, names it after the parameter key,
        /// labels it with the localized text and sets its icon. isOn is set before the listener is
        /// attached, so creating a toggle neither writes a parameter nor raises
        /// OnToggleValueChanged.
        /// </summary>
        private void AddToggleParam(string option, string locution)
        {
            Toggle newOption = Instantiate(ToggleItem, ChildPanel.transform);
            newOption.isOn = true;
            newOption.name = option;
            // The lambda ignores the bool argument and captures newOption, so ToggleValueChanged
            // reads the state straight from the toggle.
            newOption.onValueChanged.AddListener(a => ToggleValueChanged(newOption));
            var exerciseToggle = newOption.GetComponent<ExerciseToggle>();
            exerciseToggle.ParamName = option;
            newOption.GetComponentInChildren<TextMeshProUGUI>().text = _localizationService.Get(locution);
            SetToggleIcon(exerciseToggle.Icon, newOption.name);
        }

        /// <summary>
        /// An unknown or empty key leaves the template's sprite in place.
        /// </summary>
        private void SetToggleIcon(Image toggleIcon, string icon)
        {
            if (!string.IsNullOrEmpty(icon) && toggleIconDic.ContainsKey(icon))
            {
                toggleIcon.sprite = toggleIconDic[icon];
            }
        }

        /// <summary>
        /// Translates the toggle state into the stored string (with the default settings, on
        /// becomes ACTIVATE), then notifies listeners.
        /// </summary>
        private void ToggleValueChanged(Toggle toggle)
        {
            string value = toggle.isOn ? toggleOnValue : toggleOffValue;
            _trainingManagerGlobalService.AddExerciseParam(toggle.name, value);
            
            OnToggleValueChanged.Invoke(this);
        }

        /// <summary>
        /// Creates a toggle for each listed key for which the service returns parameter values,
        /// independent of the vehicle. This list also includes TC and BRAKE_ASSISTANT.
        /// </summary>
        private void InitParams()
        {
            if(_trainingManagerGlobalService.GetParamValues("PARKING_SENSOR") != null) {
                AddToggleParam("PARKING_SENSOR", "locution_0716");
            }

            if (_trainingManagerGlobalService.GetParamValues("ABS") != null)
            {
                AddToggleParam("ABS", "locution_0719");
            }

            if (_trainingManagerGlobalService.GetParamValues("ASR") != null)
            {
                AddToggleParam("ASR", "locution_0718");
            }

            if (_trainingManagerGlobalService.GetParamValues("ESP") != null)
            {
                AddToggleParam("ESP", "locution_0717");
            }

            if (_trainingManagerGlobalService.GetParamValues("SPEED_LIMITER") != null)
            {
                AddToggleParam("SPEED_LIMITER", "locution_0748");
            }

            if (_trainingManagerGlobalService.GetParamValues("CRUISE_SPEED") != null)
            {
                AddToggleParam("CRUISE_SPEED", "locution_0752");
            }

            if (_trainingManagerGlobalService.GetParamValues("BLIND_SPOT_SENSOR") != null)
            {
                AddToggleParam("BLIND_SPOT_SENSOR", "locution_0756");
            }

            if (_trainingManagerGlobalService.GetParamValues("TC") != null)
            {
                AddToggleParam("TC", "locution_1085");
            }

            if (_trainingManagerGlobalService.GetParamValues("CHAINS") != null)
            {
                AddToggleParam("CHAINS", "Locution_1162");
            }

            if (_trainingManagerGlobalService.GetParamValues("INCLINOMETER") != null)
            {
                AddToggleParam("INCLINOMETER", "Locution_1144");
            }

            if (_trainingManagerGlobalService.GetParamValues("BRAKE_ASSISTANT") != null)
            {
                AddToggleParam("BRAKE_ASSISTANT", "locution_2043");
            }

            // GetComponentInChildren also checks this object and by default finds only active
            // toggles. When none is found, the whole component is hidden.
            if (GetComponentInChildren<Toggle>() == null)
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Resets each child toggle to its default. Nothing happens when there is no exercise or
        /// the exercise has no parameter list.
        /// </summary>
        public void SetDefaultValues()
        {
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                if (_trainingManagerGlobalService.Exercise != null && _trainingManagerGlobalService.Exercise.Parameters != null)
                {
                    Toggle toggle = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                    SetDefaultValue(toggle);
                }
            }
        }

        /// <summary>
        /// Looks up the default for the toggle's key in ParamHelper. The toggle is on only when
        /// that default equals toggleOnValue, and the default string itself is stored. A key
        /// without a default is logged, switched off and stored as toggleOffValue.
        /// </summary>
        private void SetDefaultValue(Toggle toggle)
        {
            Dictionary<string, string> defaultParams = ParamHelper.DefaultParams();
            if (defaultParams.ContainsKey(toggle.name))
            {
                toggle.isOn = (defaultParams[toggle.name] == toggleOnValue);

                _trainingManagerGlobalService.AddExerciseParam(toggle.name, defaultParams[toggle.name]);
            }
            else
            {
                Debug.LogError("Could not find parameter " + toggle.name + " in default parameters list.");
                toggle.isOn = false;
                _trainingManagerGlobalService.AddExerciseParam(toggle.name, toggleOffValue);
            }
        }
    }
}
