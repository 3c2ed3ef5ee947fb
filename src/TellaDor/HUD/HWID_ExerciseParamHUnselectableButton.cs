/*
 * Shows a parameter name as a fixed button without values. ApplyData treats the data as a
 * localization key, shows its localized text as the title and renames the GameObject after it. The
 * parent setter still caches the parent as a parameter store when it can, though nothing here
 * stores values, and RefreshData does nothing.
 */
using TellaDor;
using TellaDor.HUD;
using TellaDor.Configuration;
using TellaDor.Services;
using Debug = UnityEngine.Debug;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParamHUnselectableButton : HSelectionButton
    {
        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
        private ExerciseParam currentParameter;
        private ExerciseParamValue currentParameterValue;
        private int currentParamIndex;
        private AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                _ParentComponent = value;
                // Same caching as the selectable buttons, leaving _storeParams null when the
                // parent lacks ICanStoreParameters.
                _storeParams = value as ICanStoreParameters;
                _canStoreParams = _storeParams != null;

                if (!_canStoreParams)
                    Debug.Log("HWID_ExerciseParamHUnselectableButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
            }
        }
        // Data
        public override void ApplyData(object data)
        {
            // Non-string data becomes null here and is passed to the localization lookup as it is.
            var td = data as string;
            ButtonTitle.text = _localization.Get(td);
            this.gameObject.name = "Param_" + ButtonTitle.text;
        }

        /// <summary>
        /// Declared static with new, so it is called on the class itself and returns the full type
        /// name.
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ExerciseParamHUnselectableButton).ToString();
        }
        
        public override void RefreshData(object data)
        {
        }

    }
}
