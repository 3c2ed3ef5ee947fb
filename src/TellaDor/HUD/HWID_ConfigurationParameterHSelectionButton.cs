/*
 * Shows one configuration parameter as a left/right selector and writes the chosen value into the
 * parent component when that parent can store parameters. ApplyData resets the index to the first
 * value and calls SetValues. SetValues publishes the parameter, fills the title and shows the
 * value through SetCurrentParamValue. Arrow clicks and horizontal moves step the index cyclically
 * and pass through the same method, which stores and publishes each new value. ProcessOnSelect
 * republishes the parameter and its value for listeners, ProcessOnClick runs the parameter's
 * button action, and the simulator state machine created at injection time is what the exit action
 * signals.
 */
using System;
using UnityEngine;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Configuration;
using TellaDor.Services;
using Debug = UnityEngine.Debug;
using Zenject;
using UnityEngine.XR;
using TellaDor.Services.TrainingManager;
using Rewired;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    public class HWID_ConfigurationParameterHSelectionButton : HSelectionButton
    {

        [Inject]
        protected IContextService _context;
        [Inject]
        private ICoroutineService coroutineService;
        [Inject]
        private IConfiguration configuration;
        [Inject]
        private ProductFsmFactory playmakerFSMGameObject;
        [Inject]
        private ITrainingManagerGlobalService _trainingManagerService;

        /// <summary>
        /// Set together with _storeParams by the ParentComponent setter, and true only when the
        /// parent implements ICanStoreParameters.
        /// </summary>
        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        private PlayMakerFSM simFSM;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
        private ConfigurationParam currentParameter;

        private ConfigurationParamValue currentParameterValue;

        /// <summary>
        /// Position of currentParameterValue inside currentParameter.Values. ApplyData resets it to
        /// 0, and the arrow steps keep it in range by wrapping.
        /// </summary>
        private int currentParamIndex;

        private AbstractHComponent _ParentComponent;
        /// <summary>
        /// Assigning the parent also caches it as a parameter store. A parent without
        /// ICanStoreParameters leaves _storeParams null, so values are shown and published but not
        /// stored.
        /// </summary>
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                _ParentComponent = value;
                _storeParams = value as ICanStoreParameters;
                _canStoreParams = _storeParams != null;

                if (!_canStoreParams)
                    Debug.Log("HWID_ConfigurationParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
            }
        }

        public ConfigurationParamValue CurrentParameterValue
        {
            get { return currentParameterValue; }
        }

        public ConfigurationParam CurrentParameter
        {
            get { return currentParameter; }
        }

        [Inject]
        protected void Initialize()
        {
            var newSimulatorFSM = playmakerFSMGameObject.CreateSimulatorFsm();
            simFSM = newSimulatorFSM.GetComponent<PlayMakerFSM>();

        }

        public override void ApplyData(object data)
        {
            var td = data as ConfigurationParam;

            if (td == null)
            {
                Debug.LogError(logTag + "Component HWID_ConfigurationParameterHSelectionButton doesn't support data type [" + data.GetType() + "]");
                return;
            }

            // Resetting before SetValues makes each newly applied parameter open on its first
            // value, whatever this button showed before.
            currentParamIndex = 0;

            SetValues(td);
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish(currentParameter);

            // Nothing beyond the parameter itself is published when there is no store or the store
            // holds nothing under this key.
            if (_storeParams == null || _storeParams.GetParameter(currentParameter.key) == null) return;

            if (currentParameter.Values == null || currentParameter.Values.Length == 0)
                return;

            // A match publishes the value object as is. Otherwise the same object is published
            // with its Value temporarily set to "-1" and restored right after, so listeners see
            // "-1" while the button keeps its real value.
            if (_storeParams.GetParameter(currentParameter.key).Equals(currentParameterValue.Value))
                eventHUB.Publish(currentParameterValue);
            else
            {
                var storedValue = currentParameterValue.Value;
                currentParameterValue.Value = "-1";
                eventHUB.Publish(currentParameterValue);
                currentParameterValue.Value = storedValue;
            }
        }

        public override void ProcessOnClick()
        {
            // A null or empty action does nothing, and codes other than the two cases fall into
            // default.
            if(currentParameter.ButtonAction != null && !currentParameter.ButtonAction.Equals(string.Empty))
            {
                switch(currentParameter.ButtonAction)
                {
                    //Exit the App
                    case "0":
                        // The exit event goes to the simulator state machine before the app
                        // closes, and only if that machine exists.
                        if (ObjectUtil.IsNotNull(simFSM))  simFSM.SendEvent("Exit");
                        AppQuit.CloseApp(coroutineService, AppQuit.AppRoot(), currentParameter.Path, currentParameter.Argument);
                        break;
                    //Selecting a new TM
                    case "2":
                        _trainingManagerService.SelectTMFile();
                        break;
                    default:
                        break;
                }
            }
        }

        protected void SetValues(ConfigurationParam td)
        {
            currentParameter = td;

            eventHUB.Publish(currentParameter);

            ButtonTitle.text = _localization.Get(currentParameter.Title);
            this.gameObject.name = "Param_" + ButtonTitle.text;

            // With no values, the label keeps its earlier text and currentParameterValue keeps its
            // earlier object.
            if (td.Values != null && td.Values.Length != 0)
            {
                currentParameterValue = td.Values[currentParamIndex];
                SetCurrentParamValue(currentParameterValue);
            }
        }

        private void SetCurrentParamValue(ConfigurationParamValue currentTP)
        {
            if (currentTP != null)
            {
                // The arrows around the localized text show that the value can be cycled.
                SelectionValueLabel.text = "< " + _localization.Get(currentTP.ShowValueAs) + " >";
                if (_storeParams != null)
                {
                    // Storing and caching happen only with a store, while the publish below
                    // happens either way.
                    _storeParams.StoreParameter(currentParameter.key, currentTP.Value);
                    currentParameterValue = currentTP;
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

        private ConfigurationParamValue NextTeachingPlan()
        {
            if (currentParameter.Values.Length == 0)
                return null;
            // Wraps forward: with 3 values at index 2, (2 + 1) % 3 gives 0.
            int index = (currentParamIndex + 1) % currentParameter.Values.Length;
            currentParamIndex = index;
            return currentParameter.Values[index];
        }

        private ConfigurationParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values.Length == 0)
                return null;
            // Adding the length before the modulo keeps the result non-negative: with 3 values at
            // index 0, (0 - 1 + 3) % 3 gives 2.
            int index = (currentParamIndex - 1 + currentParameter.Values.Length) % currentParameter.Values.Length;
            currentParamIndex = index;
            return currentParameter.Values[index];
        }

        public virtual void LeftArrowClick()
        {
            // Ignored while the component is disabled or its object is inactive, so a hidden
            // selector cannot change stored values.
            if (!enabled || !HUDTools.GetActive(gameObject))  return;
            SetCurrentParamValue(PreviousTeachingPlan());
        }

        public virtual void RightArrowClick()
        {
            if (!enabled || !HUDTools.GetActive(gameObject)) return;
            SetCurrentParamValue(NextTeachingPlan());
        }

        /// <summary>
        /// Left empty, so this button does not react to refreshed data.
        /// </summary>
        public override void RefreshData(object data)
        {
        }
        

    }
}
