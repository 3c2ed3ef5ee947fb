/*
 * Shows an exercise parameter as a left/right selector, stores the chosen value in the parent
 * under the parameter's alias, or under its key when the alias is empty, and publishes parameters
 * and values on the event hub. ApplyData starts from the first value through SetValues and
 * SetCurrentParamValue, both of which publish. SetExerciseParam goes through the WithoutPublish
 * twins, which only update the labels and the store. RefreshData instead loads an option list
 * through SetOptions, which replaces the current parameter and publishes a copied value. Arrow
 * clicks and horizontal moves step the index cyclically, except when the parameter has a single
 * value, which drops the arrows from the label and blocks stepping.
 */
using TellaDor;
using TellaDor.HUD;
using TellaDor.Configuration;
using TellaDor.Services;
using Debug = UnityEngine.Debug;
using Zenject;
using UnityEngine.EventSystems;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParameterHSelectionButton : HSelectionButton
    {

        [Inject]
        protected IContextService _context;
        [Inject]
        private IConfiguration _configuration;

        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
        private ExerciseParam currentParameter;
        private ExerciseParamValue currentParameterValue;
        /// <summary>
        /// True when the current parameter has exactly one value. It removes the arrows from the
        /// label and makes both arrow clicks return early.
        /// </summary>
        private bool currentParameterUniqueValue;

        private int currentParamIndex;

        // When we have options
        private ExerciseParam currentOption;
        private ExerciseParamValue currentOptionValue;
        private bool currentOptionUniqueValue;
        private int currentOptionIndex;

        private AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                // Caches the parent as a parameter store. It stays null when the parent lacks
                // ICanStoreParameters, and then every store step below is skipped.
                _ParentComponent = value;
				_storeParams = value as ICanStoreParameters;
                _canStoreParams = _storeParams != null;

                if(!_canStoreParams)
					Debug.Log("HWID_ExerciseParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
            }
        }

        public override void ApplyData(object data)
        {
            var td = data as ExerciseParam;

			if( td==null )
			{
				Debug.LogError(logTag+"Component HWID_ExerciseParameterHSelectionButton doesn't support data type ["+data.GetType()+"]");
				return;
			}

            // An empty value list is logged but not rejected; SetValues then shows "-" and stores
            // an empty string.
            if (td.Values == null || td.Values.Length == 0) Debug.LogError(logTag+"No Param Values");

            currentParamIndex = 0;
			SetValues(td);
        }

        public override void RefreshData(object data)
        {
            var td = data as ExerciseParam;

            if (td == null)
            {
                Debug.LogError(logTag + "Component HWID_ExerciseParameterHSelectionButton doesn't support data type [" + data.GetType() + "]");
                return;
            }

            if (td.Values == null || td.Values.Length == 0) Debug.LogError(logTag + "No Param Values");

            // Only the option index is reset, so the option opens on its first entry while
            // currentParamIndex is left as it was.
            currentOptionIndex = 0;
            SetOptions(td);
        }
        

        public override void ProcessOnSelect()
        {
            eventHUB.Publish(currentParameter);
            // The lookup uses the alias when one is set and the key otherwise, matching the name
            // every store call below uses.
            if(_storeParams != null && _storeParams.GetParameter(string.IsNullOrEmpty(currentParameter.Alias)? currentParameter.key: currentParameter.Alias) != null)
            {
                if(currentParameterValue != null)
                {
                    if (_storeParams.GetParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias).Equals(currentParameterValue.Value))
                        eventHUB.Publish(currentParameterValue);
                    else
                    {
                        // On a mismatch, a copy of the shown value carrying "-1" as its value is
                        // published, and currentParameterValue itself stays unchanged.
                        var resetValue = new RefreshParamValues(currentParameterValue.ID, currentParameterValue.Title, currentParameterValue.Description, "-1", currentParameterValue.ShowValueAs, currentParameterValue.Icon, currentParameterValue.MiniIcon, currentParameterValue.Atlas, currentParameterValue.AdditionalInfo, currentParameterValue.HeadBackground);
                        eventHUB.Publish((ExerciseParamValue)resetValue);
                    }
                }                
            }
            
        }

        /// <summary>
        /// Stores any key and value directly in the parent store, independent of the current
        /// parameter, and does nothing without a store.
        /// </summary>
        public void SetParamValue(string key, string value)
        {
            if (_storeParams != null)
            {
                _storeParams.StoreParameter(key, value);
            }        
        }

        /// <summary>
        /// Loads a parameter without publishing anything on the event hub, unlike ApplyData and
        /// ForceParamPublication.
        /// </summary>
        public void SetExerciseParam(ExerciseParam p)
        {
            SetValuesWithoutPublish(p);
        }

        protected void SetValuesWithoutPublish(ExerciseParam td)
        {
            currentParameter = td;
            ButtonTitle.text = _localization.Get(currentParameter.Title);
            this.gameObject.name = "Param_" + ButtonTitle.text;

            // Resets the index so the first value is shown.
            currentParamIndex = 0;

            // With no values the label shows "-" and an empty string is stored under the
            // parameter's name.
            if (td.Values.Length == 0)
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }
            else
            {
                currentParameterValue = td.Values[currentParamIndex];
                currentParameterUniqueValue = td.Values.Length == 1;
                SetCurrentParamValueWithoutPublish(currentParameterValue);                
            }
        }

        private void SetCurrentParamValueWithoutPublish(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                // A single value is shown bare, such as "Auto", while several are shown as "< Auto
                // >".
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue? string.Empty : " >");
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, currentTP.Value);
                    // currentParameterValue only moves to the new value when a store exists.
                    currentParameterValue = currentTP;
                }                    
            }
        }

        protected void SetValues(ExerciseParam td)
        {
            currentParameter = td;

            eventHUB.Publish(currentParameter);            

            ButtonTitle.text = _localization.Get(currentParameter.Title);
            this.gameObject.name = "Param_" + ButtonTitle.text;

            if (td.Values.Length == 0)
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }
            else
            {
                currentParameterValue = td.Values[currentParamIndex];
                currentParameterUniqueValue = td.Values.Length == 1;
                SetCurrentParamValue(currentParameterValue);
            }
        }

        /// <summary>
        /// Re-runs SetValues with currentParamIndex as it stands, so it republishes the parameter
        /// and the value at that index instead of returning to the first value.
        /// </summary>
        public void ForceParamPublication(ExerciseParam exerciseParam)
        {
            var td = exerciseParam;
            SetValues(td);
        }

        private void SetCurrentParamValue(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue? string.Empty : " >");
                // Product model and language are read on every value change for the label special
                // case below.
                string ProductModel = _configuration.GetStrValue("Configuration_ProductModel");
                string Language = _configuration.GetStrValue("Configuration_Language");                

                // For one combination of product model, language, stored vehicle type and a value
                // whose ID is "chargetype", the label is replaced by a fixed localized text. The
                // ID, model and language comparisons ignore case, but the vehicle type must match
                // exactly, and the stored value is still currentTP.Value.
                if (_storeParams != null && ObjectUtil.IsNotNull(_storeParams.GetParameter("VEHICLE_TYPE")) && currentTP.ID.ToLower().Equals("chargetype") && ProductModel.ToLower().Equals("st") && Language.ToLower().Equals("es-mx") && _storeParams.GetParameter("VEHICLE_TYPE").Equals("RIGID_TRUCK_2_AXES"))
                {
                    SelectionValueLabel.text = _localization.Get("locution_0624");
                }
                if (_storeParams != null)
                {                    
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, currentTP.Value);
                    currentParameterValue = currentTP;
                }
                    

                eventHUB.Publish(currentTP);
            }
        }

        //Option
        protected void SetOptions(ExerciseParam td)
        {
            // Options are applied only once the title label exists; otherwise the call changes
            // nothing.
            if(ButtonTitle != null)
            {
                // Both fields point at the option, so ProcessOnSelect and the arrow steps now use
                // its alias and values.
                currentParameter = currentOption = td;
                ButtonTitle.text = _localization.Get(currentOption.Title);
                this.gameObject.name = "Param_" + ButtonTitle.text;

                if (td.Values.Length == 0)
                {
                    SelectionValueLabel.text = "-";
                    if (_storeParams != null)
                    {
                        _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                    }
                }
                else
                {
                    currentOptionValue = td.Values[currentOptionIndex];
                    currentOptionUniqueValue = td.Values.Length == 1;
                    // The chosen value is copied into a new RefreshParamValues before it is shown,
                    // stored and published, so the published object is not the one held in the
                    // option's Values array.
                    SetCurrentOptionValue(new RefreshParamValues(currentOptionValue.ID, currentOptionValue.Title, currentOptionValue.Description, currentOptionValue.Value, currentOptionValue.ShowValueAs, currentOptionValue.Icon, currentOptionValue.MiniIcon, currentOptionValue.Atlas, currentOptionValue.AdditionalInfo, currentOptionValue.HeadBackground));
                }
            }

            
        }

        private void SetCurrentOptionValue(RefreshParamValues currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentOptionUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentOptionUniqueValue ? string.Empty : " >");
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentOption.Alias) ? currentOption.key : currentOption.Alias, currentTP.Value);
                    // With a store, the copy becomes both current values, so a later
                    // ProcessOnSelect compares against it.
                    currentParameterValue = currentOptionValue = currentTP;
                }

                eventHUB.Publish(currentTP);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    LeftArrowClick();
                    break;
                case MoveDirection.Right:
                    RightArrowClick();
                    break;
                default:
                    break;
            }
        }

        private ExerciseParamValue NextTeachingPlan()
        {
            if (currentParameter.Values.Length != 0)
            {
                // Wraps forward: with 4 values at index 3, (3 + 1) % 4 gives 0.
                int index = (currentParamIndex + 1) % currentParameter.Values.Length;
                currentParamIndex = index;
                return currentParameter.Values[index];
            }
            return null;
        }

        private ExerciseParamValue PreviousTeachingPlan()
        {            
            if (currentParameter.Values.Length != 0)
            {
                // Adding the length keeps the result non-negative: with 4 values at index 0, (0 -
                // 1 + 4) % 4 gives 3.
                int index = (currentParamIndex - 1 + currentParameter.Values.Length) % currentParameter.Values.Length;
                currentParamIndex = index;
                return currentParameter.Values[index];
            }
            return null;
        }

        public virtual void LeftArrowClick()
        {
            // Also blocked when the parameter has a single value, which the label shows without
            // arrows.
            if (!enabled || !HUDTools.GetActive(gameObject) || currentParameterUniqueValue) return;
            SetCurrentParamValue(PreviousTeachingPlan());
        }

        public virtual void RightArrowClick()
        {
            if (!enabled || !HUDTools.GetActive(gameObject) || currentParameterUniqueValue) return;
            SetCurrentParamValue(NextTeachingPlan());
        }

        /// <summary>
        /// Declared static with new, so it is called on the class and returns the full type name.
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ExerciseParameterHSelectionButton).ToString();
        }

    }
}
