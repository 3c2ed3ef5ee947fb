/*
 * Shows results on two levels. ApplyData with a ResultsParam fills a first-level row with a title,
 * a value text (or "0" when it has none) and a colour taken from the parameter's colour string. A
 * ResultsParamValue fills a second-level row whose value is localized and, outside two categories,
 * prefixed with "x". The level flag set there decides what ProcessOnSelect publishes, and
 * ProcessOnClick publishes a first-level parameter's Values array.
 */
using UnityEngine;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Configuration;
using TellaDor.Services;
using Debug = UnityEngine.Debug;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ResultsParameterHSelectionButton : HSelectionButton
    {

        [Inject]
        protected IContextService _context;
        

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;
        private ResultsParam _currentParameter;
        private ResultsParamValue _currentParameterValue;

        /// <summary>
        /// Set by ApplyData: false for a ResultsParam and true for a ResultsParamValue. Other data
        /// types leave both the flag and the display as they were.
        /// </summary>
        private bool _menuLevel2;

        private AbstractHComponent _ParentComponent;
        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                // Unlike the selection buttons, this setter does not cache the parent as a
                // parameter store.
                _ParentComponent = value;
            }
        }

        public override void ApplyData(object data)
        {
            if (data == null)
            {
                Debug.LogError(logTag + "Component HWID_ResultsParameterHSelectionButton doesn't support data type [null]");
                return;
            }

            // Data of any other type is ignored without a log.
            if(data is ResultsParam)
            {
                _menuLevel2 = false;
                ResultsParam item = data as ResultsParam;
                SetValue(item);
            }
            else if(data is ResultsParamValue)
            {
                _menuLevel2 = true;
                ResultsParamValue item = data as ResultsParamValue;
                SetValues(item);
            }
        }

        public override void ProcessOnSelect()
        {
            if (!_menuLevel2)
                eventHUB.Publish(_currentParameter);
            else
                eventHUB.Publish(_currentParameterValue);            
        }

        public override void ProcessOnClick()
        {
           // Acts only on the first level and only when the parameter has values, so an empty
           // array publishes nothing.
           if(!_menuLevel2 && _currentParameter.Values.Length != 0)
            {
                eventHUB.Publish(_currentParameter.Values);
            }
        }

        protected void SetValue(ResultsParam td)
        {
            _currentParameter = td;

            eventHUB.Publish(_currentParameter);

            ButtonTitle.text = _localization.Get(_currentParameter.Title);
            this.gameObject.name = "Param_" + ButtonTitle.text;   
            
            // A null value shows "0".
            if(ObjectUtil.IsNotNull(_currentParameter.value))
            {
                SelectionValueLabel.text = _currentParameter.value;
            }
            else
            {
                SelectionValueLabel.text = "0";
            }

            Color tempColor;
            // The parse result is ignored, so whatever colour it outputs, even after a failed
            // parse, is applied to both labels.
            ColorUtility.TryParseHtmlString(_currentParameter.Color, out tempColor);
            ButtonTitle.color = tempColor;
            SelectionValueLabel.color = tempColor;

        }

        protected void SetValues(ResultsParamValue td)
        {
            _currentParameterValue = td;
            ButtonTitle.text = _localization.Get(_currentParameterValue.Title);
            this.gameObject.name = "Param_" + ButtonTitle.text;

            // Statistics and objectives values show the localized text alone. Any other category,
            // including a null one, gets an "x" prefix, for example "x3" for a value that
            // localizes to "3".
            if(ObjectUtil.IsNotNull(_currentParameterValue.Category) && (_currentParameterValue.Category.Equals("RESULTS_STATISTICS") || _currentParameterValue.Category.Equals("OBJECTIVES")))
            {
                SelectionValueLabel.text = _localization.Get(_currentParameterValue.Value);
            }
            else
            {
                SelectionValueLabel.text = "x" + _localization.Get(_currentParameterValue.Value);
            }
                        
        }

        /// <summary>
        /// Declared static with new, so it is called on the class and returns the full type name.
        /// </summary>
        public static new string ToString()
        {
            return typeof(HWID_ResultsParameterHSelectionButton).ToString();
        }

        /// <summary>
        /// Left empty, so refreshed data changes nothing on this button.
        /// </summary>
        public override void RefreshData(object data)
        {
        }

    }

}
