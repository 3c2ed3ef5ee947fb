using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;

/// <summary>
/// HCOMPONENTS RELATED --------------------------------------//
/// 
/// Class per defecte dels components GUI
/// </summary>
namespace TellaDor.HUD
{
    /// <summary>
    /// Collects parameter edits by id in _modifiedParameters and hands them to the context service
    /// when saved.
    /// </summary>
    public abstract class AbstractParametersHComponent : AbstractHComponent, ICanStoreParameters
    {
        private const string LOG_TAG = "AbstractParametersHComponent";

        /// <summary>
        /// Maintains a collection namespace - value to instruct the runtime reconfigurator how to proceed.
        /// </summary>
        protected Dictionary<string, string> _modifiedParameters = new Dictionary<string, string>();
        /// <summary>
        /// Context service for retrieving data that is global to the application.
        /// </summary>
        [Inject]
        protected IContextService _context;
        /// <summary>
        /// Configuration service for retrieving configuration data for the product.
        /// </summary>
        [Inject]
        protected IConfiguration _configuration;
        /// <summary>
        /// Exercise configuration reference.
        /// </summary>
        protected IExerciseConfiguration exerciseConfiguration;
        /// <summary>
        /// Configuration database access for commodity.
        /// </summary>
        protected ConfigurationParamDB _configDB;
        /// <summary>
        /// Result retrieve from exercise.
        /// </summary>
        protected ResultDB _resultDB;

        public VerticalLayoutGroup MenuGrid { get; protected set; }
        public Dictionary<string, string> ModifiedParameters 
        {
            get { return _modifiedParameters; }
        }
	
	    /// <summary>
	    /// Storing an id a second time replaces the earlier value. The value is not checked.
	    /// </summary>
	    public void StoreParameter(string paramID, string paramValue)
	    {
		    _modifiedParameters[paramID] = paramValue;
	    }
	
	    /// <summary>
	    /// Returns null for an id never stored, so null also means "not set".
	    /// </summary>
	    public string GetParameter(string paramID)
	    {
		    if (_modifiedParameters.ContainsKey(paramID))
            {
                return _modifiedParameters[paramID];    
            }
            return null;
	    }
	
	    /// <summary>
	    /// The exercise configuration goes to the context before ValidateParameters runs.
	    /// _modifiedParameters is not cleared afterwards, so its values carry into the next save.
	    /// </summary>
	    public void SaveParameters()
	    {
		    _context.CurrentExerciseConfiguration = exerciseConfiguration;
			_context.ValidateParameters(_modifiedParameters);
			Debug.Log( "AbstractParametersHComponentStored parameters in context" );
	    }

        #region SPRING v1 - backwards compatibility

        /// <summary>
        /// Recalculates the vertical layout only when MenuGrid is set.
        /// </summary>
        protected void RefreshGridPosition()
        {
            if (ObjectUtil.IsNotNull(MenuGrid))
            {
                MenuGrid.CalculateLayoutInputVertical();
            }
        }

        #endregion
    }
}
