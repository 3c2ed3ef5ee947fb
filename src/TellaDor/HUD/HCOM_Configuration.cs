/*
 * Builds a list of configuration parameter buttons from the product's configured parameter IDs. On
 * accept it applies the selected values to the configuration and, for the language, to
 * localization. Injection sets up the configuration database, the localization service and an
 * asynchronous load of the common sprite atlas, and InitializeComponent binds the grid and the
 * accept button. Each ShowComponent destroys the previous buttons, creates one widget per
 * parameter and chains them with explicit up/down navigation between the cancel and accept
 * buttons. It then restyles the first and last buttons when the atlas is ready and selects the
 * first one. menuButtons, keyed by parameter key, is the state shared between ShowComponent and
 * the accept handler.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Configuration : AbstractParametersHComponent
    {
        private ILocalizationService _localizationService;
        private Dictionary<string, HWidget> menuButtons;
        private bool initialized;
        private HDES_Configuration configurationDescriptor;
        private SpriteAtlas atlas;
        private ScrollRect _cachedUIDragScrollView;
        
        /// <summary>
        /// Returns the runtime type's full name, so a subclass reports its own name rather than
        /// this one.
        /// </summary>
        public override string ComponentID{get{return this.GetType().ToString();}}


        private void Awake()
        {
            _cachedUIDragScrollView = GetComponent<ScrollRect>();
        }

        #region DependencyInjection


        [Inject]
        private void Initialize(IConfiguration configuration, ILocalizationService localizationService)
        {
            // The guard makes repeated injection a no-op, so the dictionary and the atlas request
            // are created only once.
            if (!initialized)
            {
                initialized = true;
                _configuration = configuration;
                _configDB = _configuration.ConfigurationParametersDB;
                _localizationService = localizationService;

                menuButtons = new Dictionary<string, HWidget>();
                
                // The returned value is stored first, and HandleOnAtlasReady replaces it when the
                // load callback fires. If atlas is still null when the menu is shown, the first
                // and last sprite changes are skipped.
                atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
            }
        }

        private void HandleOnAtlasReady(Object commonAtlas)
        {
	        atlas = (SpriteAtlas) commonAtlas;
        }
        #endregion

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
	        base.InitializeComponent(screen, descriptor);

	        configurationDescriptor = (HDES_Configuration)descriptor;
	        
	        MenuGrid = configurationDescriptor.GridGameObject;
	        MenuGrid.SetLayoutHorizontal();
	        MenuGrid.SetLayoutVertical();
	        
	        configurationDescriptor.AcceptButton.GetComponent<Button>().onClick.AddListener(onValidateChanges);		
        }

        public override void ShowComponent(object screenData)
        {
            try
            {
                // Any KeyNotFoundException raised in this block is caught below, which logs it and
                // selects the accept button instead of a parameter.
                string[] configParams = _configuration.GetStrDomain("Product_ConfigurationParams");
                HWidget current = null;
                HWidget first = null;
                Button firstB = null;
                Button lastB = null;
                
                //clean the configuration
                menuButtons.Clear();
                // Clearing the dictionary before rebuilding keeps menuButtons.Add from meeting the
                // previous show's keys.
                HUDTools.DestroyChildren(MenuGrid.transform);
               

                if (configParams != null)
                {
	                for (int i = 0; i < configParams.Length; i++)
	                {
		                ConfigurationParam param = _configDB.GetParamByID(configParams[i]);                
		                // The widget prefab is chosen by the runtime type name of the parameter
		                // object.
		                HWidget menuButton = _guiService.CreateHUDElement(param.GetType().ToString(), MenuGrid.gameObject);
		                menuButton.ParentComponent = this;

		                if (firstB == null)
		                {
			                firstB = menuButton.GetComponent<Button>();
		                }

                        if (first == null )
                        {
                         
                            first = menuButton;
                            
                            // Navigation is a struct, so each assignment stores a copy and n can
                            // be edited and reused. Cancel gets this first button as its down
                            // target and keeps its own up target, while the first button points up
                            // to Cancel and has no down target yet.
                            Navigation n = new Navigation();
                            n.mode = Navigation.Mode.Explicit;
                            n.selectOnDown = menuButton.GetComponent<Button>();
                            n.selectOnUp = configurationDescriptor.CancelButton.navigation.selectOnUp;
                            configurationDescriptor.CancelButton.navigation = n;
                            
                            n.selectOnDown = null;
                            n.selectOnUp = configurationDescriptor.CancelButton;
                            menuButton.GetComponent<Button>().navigation = n;
                            menuButton.KeyNavegation = n;
                        }
                        else
                        {
                            // Each later button is linked under the previous one: the previous
                            // button keeps its up target and gains this one as down, and this one
                            // points up to it. With buttons A then B this gives Cancel down to A,
                            // A up to Cancel, A down to B and B up to A.
                            Navigation n = new Navigation();
                            n.mode = Navigation.Mode.Explicit;
                            n.selectOnDown = menuButton.GetComponent<Button>();
                            n.selectOnUp = current.GetComponent<Button>().navigation.selectOnUp;
                            current.GetComponent<Button>().navigation = n;
                            current.KeyNavegation = n;
                            
                            n.selectOnDown = null;
                            n.selectOnUp = current.GetComponent<Button>();
                            menuButton.GetComponent<Button>().navigation = n;
                            menuButton.KeyNavegation = n;
                        }
		                menuButton.ApplyData(param);
                        lastB = menuButton.GetComponent<Button>();
		                current = menuButton;
		                
		                // Add throws ArgumentException if two parameters share a key, and that
		                // exception is not caught by this method.
		                menuButtons.Add(param.key, menuButton);
	                } 
                }

                // Closes the chain: the last button's down target becomes Accept and Accept's up
                // target comes back to it, each keeping its other direction. With no parameters,
                // Cancel and Accept keep their existing navigation.
                if (current != null)
                {
	                Navigation n = new Navigation();
	                n.mode = Navigation.Mode.Explicit;
	                n.selectOnDown = configurationDescriptor.AcceptButton;
	                n.selectOnUp = current.GetComponent<Button>().navigation.selectOnUp;
	                current.GetComponent<Button>().navigation = n;
	                current.KeyNavegation = n;
	                            
	                n.selectOnDown = configurationDescriptor.AcceptButton.navigation.selectOnDown;
	                n.selectOnUp = current.GetComponent<Button>();
	                configurationDescriptor.AcceptButton.navigation = n;
                }

                // A single parameter gets the ALONE sprite; with more than one, the top button
                // gets FIRST and the bottom one gets LAST below.
                if (firstB != null && atlas != null)
                {
                    Button currentFirstB = firstB.GetComponent<Button>();
                    if ( configParams.Length > 1 )
                    {
                        HSelectionButton.ChangeSprite( currentFirstB, BUTTON_POSITION_SPRITE.FIRST, atlas );
                    }
                    else
                    {
                        HSelectionButton.ChangeSprite( currentFirstB, BUTTON_POSITION_SPRITE.ALONE, atlas );
                    }
                }
                
                if (lastB != null && atlas != null)
                {
                    Button current_lastB = lastB.GetComponent<Button>();
                    // With a single parameter lastB is firstB, so it keeps the ALONE sprite.
                    if ( lastB != firstB )
                    {
                        HSelectionButton.ChangeSprite( current_lastB, BUTTON_POSITION_SPRITE.LAST, atlas );
                    }
                }
                
                MenuGrid.SetLayoutHorizontal();
                MenuGrid.SetLayoutVertical();

                 // Focus goes to the first parameter, or to Accept when the list is empty.
                 if (first != null)
                {
                	EventSystem.current.SetSelectedGameObject(first.gameObject);
                }
                else
                {
                	EventSystem.current.SetSelectedGameObject(configurationDescriptor.AcceptButton.gameObject);
                }

                base.ShowComponent();
            } 
            catch(KeyNotFoundException e)
            { 
                Debug.LogError("Product without label for configuration parameters. " + e );
                EventSystem.current.SetSelectedGameObject(configurationDescriptor.AcceptButton.gameObject);
            }
        }

        private void OnDestroy()
        {
	        // Unsubscribes the handler added in InitializeComponent, so configurationDescriptor
	        // must have been set by then.
	        configurationDescriptor.AcceptButton.GetComponent<Button>().onClick.RemoveListener(onValidateChanges);
        }

        private void onValidateChanges()
        {
     
	        // Maps Argument to the selected value for each button whose current parameter has
	        // ButtonAction "1", hands the whole map to the configuration, then switches language
	        // if a Configuration_Language entry was included. For example, a button with Argument
	        // Configuration_Language and selected value X is both saved and applied as the current
	        // language X.
	        Dictionary<string,string> domains = new Dictionary<string, string>();
	        foreach( string name in menuButtons.Keys )
	        {
		        if ((menuButtons[name] as HWID_ConfigurationParameterHSelectionButton).CurrentParameter.ButtonAction.Equals("1"))
		        {
			        domains.Add((menuButtons[name] as HWID_ConfigurationParameterHSelectionButton).CurrentParameter.Argument, (menuButtons[name] as HWID_ConfigurationParameterHSelectionButton).CurrentParameterValue.Value);
        
		        }
	        }
	        _configuration.SetConfigurationParams(domains);


	        if(domains.ContainsKey("Configuration_Language"))
	        {
		        _localizationService.SetCurrentLanguage(domains["Configuration_Language"]);
	        }
        }
    }
}
