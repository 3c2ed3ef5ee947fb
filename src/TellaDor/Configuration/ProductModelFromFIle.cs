/*
 * Serves a product's configuration as typed properties read from a string-keyed Param dictionary
 * that Load builds from XML files under Application.dataPath and Save writes back. Load reads the
 * product file, optionally combines it with a root product's file named by
 * Configuration_ProductRoot, then with a country file if one exists, and hands the result to the
 * constructor. Each getter looks its key up on every call and parses the text, except the
 * initialization-order lists, which are resolved to Types once and cached in fields. Required keys
 * use the indexer and throw when absent, while optional ones use TryGetValue and return a fixed
 * default.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Sirenix.OdinInspector;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Implementa los parámetros del producto cargados del archivo xml de configuración del producto.
    /// </summary>
    public class ProductModelFromFile : IProductModel
    {
        /// <summary>
        /// Root element name shared by Load, which passes it to ParamUtils.LoadParamFile for every
        /// file it reads, and Save, which writes it as the XML root, so saved files carry the same
        /// root name the loader is given.
        /// </summary>
        private const string ROOT_XML_TAG = "product";

        /// <summary>
        /// Backing store for every dictionary-based property; it is the constructor's argument
        /// itself, so the caller, ProductParameters and this object share one instance and any
        /// later change to it is seen by all getters.
        /// </summary>
        private Dictionary<string, Param>   _overrideValuesOfKeys;
        /// <summary>
        /// Caches for FillTypes results, each filled on the first get of its property and then
        /// returned unchanged; each stays null while its key is absent.
        /// </summary>
        private List<Type> 					_trainingManagerInitializationOrder;
        private	List<Type>					_replaySceneInitializationOrder;
        private	List<Type>					_networkSceneInitializationOrder;
        private List<Type>					_sceneInitializationOrder;

        /// <summary>
        /// Plugin list caches, filled the same lazy way as the scene initialization lists above.
        /// </summary>
        private List<Type>                  _replayPluginsInitializationOrder;
        private List<Type>                  _scenePluginInitializationOrder;


        /// <summary>
        /// Returns the live dictionary, not a copy; Save serializes its values, so edits made
        /// through it or through the AvailableExercises and CompatibleBundles setters end up in the
        /// written file.
        /// </summary>
        public Dictionary<string, Param> ProductParameters { get { return _overrideValuesOfKeys; } }
        

        /// <summary>
        /// Stores the given dictionary by reference without validation; a null argument is accepted
        /// here and only fails when a property is read.
        /// </summary>
        public ProductModelFromFile(Dictionary<string, Param> _overrideValuesOfKeys)
        {
            this._overrideValuesOfKeys = _overrideValuesOfKeys;
        }


        #region IParameterConfig implementation

        /// <summary>
        /// Required keys are read with the dictionary indexer, so a missing key throws
        /// KeyNotFoundException; int.Parse uses the current culture and throws FormatException on
        /// non-numeric text such as an empty value.
        /// </summary>
        public int ProductId { get { return int.Parse(this._overrideValuesOfKeys["Product_Id"].value); } }
        public string ProductKey { get { return this._overrideValuesOfKeys["Product_Key"].value; } }
        public string ProductRoot { get { return this._overrideValuesOfKeys["Configuration_ProductRoot"].value; } }

        public string ProductSimulatorFsmPrefabName { get { return this._overrideValuesOfKeys["Product_SimulatorFsmPrefabName"].value; } }
        public string ProductLoginFsmPrefabName { get { return this._overrideValuesOfKeys["Product_LoginFsmPrefabName"].value; } }
        public string ProductLogoFileName { get { return this._overrideValuesOfKeys["Product_LogoFileName"].value; } }
        public string ProductSpriteFileName { get { return this._overrideValuesOfKeys["Product_SpriteFileName"].value; } }
        public string ProductIconFileName { get { return this._overrideValuesOfKeys["Product_IconFileName"].value; } }
        public string ProductMenuFilePath { get { return this._overrideValuesOfKeys["Product_MenuFilePath"].value; } }
        public string ProductInstructorVehicle { get { return this._overrideValuesOfKeys["Product_InstructorVehicle"].value; } }
        public string ProductInstVehicleTransmission { get { return this._overrideValuesOfKeys["Product_InstVehicle_Transmission"].value; } }
        public string ProductInstVehicleBillboard { get { return this._overrideValuesOfKeys["Product_InstVehicle_Billboard"].value; } }
        public string InfractionsFileName { get { return this._overrideValuesOfKeys["Product_InfractionsFileName"].value; } }
        public string UpdaterPath { get { return this._overrideValuesOfKeys["Product_UpdaterPath"].value; } }
        public string ConnectionManagerPath { get { return this._overrideValuesOfKeys["Product_ConnectionManagerPath"].value; } }
        public string ConnectionManagerName { get { return this._overrideValuesOfKeys["Product_ConnectionManagerName"].value; } }
        public string LocutionPrefix { get { return this._overrideValuesOfKeys["Product_LocutionPrefix"].value;} }
        /// <summary>
        /// Optional rate parsed with the invariant culture, so "0.8" gives 0.8 whatever the system
        /// locale; without the key the rate is 1.
        /// </summary>
        public float LocutionRate
        {
            get
			{
                if (this._overrideValuesOfKeys.TryGetValue("Product_LocutionRate", out var param))
                {
                    return float.Parse(param.value, System.Globalization.CultureInfo.InvariantCulture);
                }

                return 1f;
            }
        }
        public string AtlasPrefix { get { return this._overrideValuesOfKeys["Product_AtlasPrefix"].value;} }
        public string AtlasAulaPrefix { get { return this._overrideValuesOfKeys["Product_AtlasAulaPrefix"].value; } }
        /// <summary>
        /// bool.Parse accepts "true" or "false" in any letter case, with surrounding white space,
        /// and throws FormatException on anything else, including "1" or "yes"; a missing key
        /// throws before parsing.
        /// </summary>
        public bool TakeStudentPicture { get { return bool.Parse(this._overrideValuesOfKeys["Product_TakeStudentPicture"].value); } }
        public bool ExitIfNoSessionScheduled { get { return bool.Parse(this._overrideValuesOfKeys["Product_ExitIfNoSessionScheduled"].value); } }
        public bool ReturnToMainMenuWhenEnd { get { return bool.Parse(this._overrideValuesOfKeys["Product_ReturnToMainMenuWhenEnd"].value); } }
        public bool NotifyNoMoreDemosAllowed { get { return bool.Parse(this._overrideValuesOfKeys["Product_NotifyNoMoreDemosAllowed"].value); } }
        public bool ShowInfractionDescriptions { get { return bool.Parse(this._overrideValuesOfKeys["Product_ShowInfractionDescriptions"].value); } }
        public bool RejectUnsubscribedStudents { get { return bool.Parse(this._overrideValuesOfKeys["Product_RejectUnsubscribedStudents"].value); } }
        public bool EnableWebcam { get { return bool.Parse(this._overrideValuesOfKeys["Product_EnableWebcam"].value); } }
        /// <summary>
        /// Plain auto-properties kept outside the dictionary, so they start null, are set by
        /// callers, and are not written by Save.
        /// </summary>
        public IStudent StudentProfileType { get; set; }
        public IInstructor InstructorProfileType { get; set; }
        public bool ShowTransmissionType { get { return bool.Parse(this._overrideValuesOfKeys["Product_ShowTransmissionType"].value); } }
        public bool ShowLoad { get { return bool.Parse(this._overrideValuesOfKeys["Product_ShowLoad"].value); } }
        public bool ShowLoadType { get { return bool.Parse(this._overrideValuesOfKeys["Product_ShowLoadType"].value); } }
        /// <summary>
        /// Array-valued parameters return the Param's values array itself, so changing its elements
        /// alters the shared dictionary entry.
        /// </summary>
        public string[] WelcomeMessages { get { return this._overrideValuesOfKeys["Product_WelcomeMessages"].values; } }
        public string[] GoodbyeMessages { get { return this._overrideValuesOfKeys["Product_GoodbyeMessages"].values; } }
        public string[] ConfigurationParams { get { return this._overrideValuesOfKeys["Product_ConfigurationParams"].values; } }
        public string[] AvailableLanguages { get { return this._overrideValuesOfKeys["Configuration_AvailableLanguages"].values; } }
        public string[] AvailableCountries { get { return this._overrideValuesOfKeys["Configuration_AvailableCountries"].values; } }
        /// <summary>
        /// Setters replace the values array on the existing Param; the indexer throws if the key
        /// was never loaded, so these cannot add a new entry.
        /// </summary>
        public string[] AvailableExercises { get { return this._overrideValuesOfKeys["Product_AvailableExercises"].values; } set { this._overrideValuesOfKeys["Product_AvailableExercises"].values = value; } }
        public string[] CompatibleBundles { get { return this._overrideValuesOfKeys["Configuration_Compatible_Bundle_Products"].values; } set { this._overrideValuesOfKeys["Configuration_Compatible_Bundle_Products"].values = value; } }
        /// <summary>
        /// Optional text parameters such as this one return null when the key is absent, so callers
        /// must check before use.
        /// </summary>
        public string Audiobank
        {
            get
            {
                if (this._overrideValuesOfKeys.TryGetValue("Product_Audiobank", out Param param))
                {
                    return param.value;
                }
                return null;
            }
        }
        public string CommonAudiobank
        {
            get
            {
                if (this._overrideValuesOfKeys.TryGetValue("Product_CommonAudiobank", out Param param))
                {
                    return param.value;
                }
                return null;
            }
        }
        public int CPFDigits { get { return int.Parse(this._overrideValuesOfKeys["Product_CPFDigits"].value); } }
        public string FreeExercisePrefabName { get { return this._overrideValuesOfKeys["Product_FreeExercisePrefabName"].value; } }
        public bool RunExerciseForDemo { get { return bool.Parse(this._overrideValuesOfKeys["Product_RunExerciseForDemo"].value); } }
        public string DemoExercisePrefabName { get { return this._overrideValuesOfKeys["Product_DemoExercisePrefabName"].value; } }
        public int DemoBlockID { get { return int.Parse(this._overrideValuesOfKeys["Product_DemoBlockID"].value); } }
        public int DemoExerciseID { get { return int.Parse(this._overrideValuesOfKeys["Product_DemoExerciseID"].value); } }
        public int CalibrationBlock { get { return int.Parse(this._overrideValuesOfKeys["Product_CalibrationBlock"].value); } }
        public int ShortCalibrationBlock { get { return int.Parse(this._overrideValuesOfKeys["Product_ShortCalibrationBlock"].value); } }
        /// <summary>
        /// True only when Configuration_NetMode exists and its value is exactly "CLIENT";
        /// string.Equals is ordinal and case-sensitive, so "client" or a missing key both give
        /// false. ScreenConfigurations and HudPositionConfiguration use it to choose their
        /// defaults.
        /// </summary>
        public bool IsPI
        {
            get
            {
                string mode = string.Empty;
                if (this._overrideValuesOfKeys.TryGetValue("Configuration_NetMode", out Param param))
                {
                    mode = param.value;
                }

                return mode.Equals("CLIENT"); ;
            }
        }

        /// <summary>
        /// Builds the dictionary in up to three layers. Example with product "truck" and country
        /// "es": product_config_truck.xml is read; if its Configuration_ProductRoot is "base",
        /// product_config_base.xml is read and MergeLeft is called on it with the truck entries;
        /// then, if byproductsByCountry/product_config_truck_es.xml exists, MergeLeft is called on
        /// the previous result with the country entries.
        /// </summary>
        public static ProductModelFromFile Load(string product, string country)
        {
            Dictionary<string, Param> ByCountryProductParameters = null, productParameters = null;
            // Both paths are built from Unity's Application.dataPath, so the configuration folder
            // is resolved relative to the running application's data folder.
            string productConfigurationFilePath = Application.dataPath + "/configuration/products/product_config_" + product + ".xml";
            string productConfigurationByCountryFilePath = Application.dataPath + "/configuration/products/byproductsByCountry/product_config_" + product + "_" + country + ".xml";

            Dictionary<string, Param> defaultProductByCountryParameters = ParamUtils.LoadParamFile(productConfigurationFilePath, ROOT_XML_TAG);
            string parentProduct = string.Empty;

            // A missing root key leaves parentProduct empty, which skips the parent layer below.
            if (defaultProductByCountryParameters.ContainsKey("Configuration_ProductRoot"))
            {
                parentProduct = defaultProductByCountryParameters["Configuration_ProductRoot"].value;
            }

            // A root naming the product itself is skipped as well, so the same file is not loaded
            // and merged onto itself.
            if (!parentProduct.Equals(string.Empty) && !parentProduct.Equals(product))
            {
                string parentProductConfigurationFilePath = Application.dataPath + "/configuration/products/product_config_" + parentProduct + ".xml";
                Dictionary<string, Param> defaultParentProductByCountryParameters = ParamUtils.LoadParamFile(parentProductConfigurationFilePath, ROOT_XML_TAG);
                ByCountryProductParameters = defaultParentProductByCountryParameters.MergeLeft(defaultProductByCountryParameters);
            }


            // Only the country file is checked for existence; when it is absent the result falls
            // back to the parent-merged dictionary or the plain product dictionary.
            if (File.Exists(productConfigurationByCountryFilePath))
            {
                Dictionary<string, Param> productByCountryParameters = ParamUtils.LoadParamFile(productConfigurationByCountryFilePath, ROOT_XML_TAG);
                // The country layer is merged onto the parent-merged dictionary when one was
                // built, otherwise onto the product's own dictionary.
                productParameters = (ByCountryProductParameters ?? defaultProductByCountryParameters).MergeLeft(productByCountryParameters);
            }

            // Picks the most specific dictionary built: country-merged, else parent-merged, else
            // the product file alone.
            return new ProductModelFromFile(productParameters ?? ByCountryProductParameters ?? defaultProductByCountryParameters);
        }

        /// <summary>
        /// Writes every Param value as one array under the "product" root; dictionary keys are not
        /// written separately, and FileMode.Create replaces any existing file at the path. The
        /// auto-properties and cached type lists are not part of the output.
        /// </summary>
        public static void Save(ProductModelFromFile product, string path)
        {
            FileStream stream = new FileStream(path, FileMode.Create);

            // The explicit root attribute makes the array element use ROOT_XML_TAG instead of
            // XmlSerializer's default array root name.
            XmlSerializer serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = ROOT_XML_TAG });
            // Values are written in dictionary enumeration order.
            serializer.Serialize(stream, product.ProductParameters.Select(obj => obj.Value).ToArray());

            stream.Flush();
            stream.Close();
        }

		public bool ProductDisconnectionByTime
		{
			get
			{
				return bool.Parse(this._overrideValuesOfKeys["Product_DisconnectionByTime"].value);
			}
		}
        
		public bool ProductDisconnectionByCancel
		{
			get
			{
				return bool.Parse(this._overrideValuesOfKeys["Product_DisconnectionByCancel"].value);
			}
		}
		public bool ProductRestartAfterSession
		{
			get
			{
				return bool.Parse(this._overrideValuesOfKeys["Product_RestartAfterSession"].value);
			}
		}
        
		/// <summary>
		/// Required timing values like this and the two below use the invariant culture, so "30.5"
		/// reads as 30.5 on any locale; a missing key still throws KeyNotFoundException.
		/// </summary>
		public float ProductTimeout
		{
			get
			{
				return float.Parse(this._overrideValuesOfKeys["Product_Timeout"].value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public float ProductLogoutTime
		{
			get
			{
				return float.Parse(this._overrideValuesOfKeys["Product_LogoutTime"].value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		
		public float ProductResultsTime
		{
			get
			{
				return float.Parse(this._overrideValuesOfKeys["Product_ResultsTime"].value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

        public string ProductSocratesURL
        {
            get { return this._overrideValuesOfKeys["Product_SocratesURL"].value; }
        }

		/// <summary>
		/// Unlike most flags here, this one defaults to true when the key is absent; a present key
		/// must still hold valid bool text.
		/// </summary>
		public bool ProductInfractionsNotification
		{
			get
			{
				Param infractionNotificationParam;
				if (!this._overrideValuesOfKeys.TryGetValue("Product_InfractionsNotification",out infractionNotificationParam))
				{
					return true;
				}
				return bool.Parse(infractionNotificationParam.value);
			}
		}

		/// <summary>
		/// Optional feature flags in this group default to false when absent and throw
		/// FormatException on invalid text.
		/// </summary>
		public bool ProductHasObserverPanel
		{
			get
			{
				Param observerPanelParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_ObserverPanel", out observerPanelParam))
				{
					return false;
				}
				return bool.Parse(observerPanelParam.value);
			}
		}

		public bool ProductEnableEntitiesCrossing
		{
			get 
			{
				Param entitiesCrossingParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_EnableEntitiesCrossing", out entitiesCrossingParam))
				{
					return false;
				}
				return bool.Parse(entitiesCrossingParam.value);
			}
        }

		public bool ProductEnvironmentModifiers
		{
			get 
			{
				Param environmentModifiersParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_EnvironmentModifiers", out environmentModifiersParam))
				{
					return false;
				}
				return bool.Parse(environmentModifiersParam.value); ;
			}
		}

		/// <summary>
		/// Gets the product GUI manager configuration. for the scene configuration (GUI Manager) <see cref="Configuration.SceneConfiguration"/> 
		/// </summary>
		/// <value>The product GUI manager configuration name.</value>
		public string ProductGUIManagerConfig
		{
			get 
			{
				Param GUIManagerConfigParam;
				// Falls back to the literal "GUIManagerConfig" when the product does not name one.
				if(this._overrideValuesOfKeys.TryGetValue("Product_GUIManagerConfig", out GUIManagerConfigParam))
				{
					return GUIManagerConfigParam.value;
				}
				return "GUIManagerConfig";
            }
		}

		public bool ProductHasLateralAdherence
		{
			get 
			{
				Param lateralAdherenceParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_LateralAdherence", out lateralAdherenceParam))
				{
					return false;
				}
				return bool.Parse(lateralAdherenceParam.value);
			}
		}

		public bool ProductHasWindPanel
		{
			get 
			{
				Param windPanelParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_WindPanel", out windPanelParam))
				{
					return false;
				}
				return bool.Parse(windPanelParam.value);
			}
		}

		public bool ProductHasPhotoCapture
		{
			get
			{
				Param photoCaptureParam;
				if (!this._overrideValuesOfKeys.TryGetValue("Product_Has_PhotoCapture", out photoCaptureParam))
				{
					return false;
				}
				return bool.Parse(photoCaptureParam.value);
			}
		}

		public bool ProductHasBreathalyzerLevel
		{
			get 
			{
				Param breathalyzerLevelParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_BreathalyzerLevel", out breathalyzerLevelParam))
				{
					return false;
				}
				return bool.Parse(breathalyzerLevelParam.value);
			}
		}

		public bool ProductHasTirednessLevel
		{
			get 
			{
				Param tirednessLevelParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_TirednessLevel", out tirednessLevelParam))
				{
					return false;
				}
				return bool.Parse(tirednessLevelParam.value);
			}
		}

        /// <summary>
        /// Instructor collisions and positioning default to true when their keys are absent, the
        /// reverse of the feature flags above.
        /// </summary>
        public bool InstructorCollisionAvailable
        {
            get
            {
                Param tirednessLevelParam;
                if (!this._overrideValuesOfKeys.TryGetValue("Product_Instructor_Collisions_Available", out tirednessLevelParam))
                {
                    return true;
                }
                return bool.Parse(tirednessLevelParam.value);
            }
        }

        public bool InstructorPositioningAvailable
        {
            get
            {
                Param tirednessLevelParam;
                if (!this._overrideValuesOfKeys.TryGetValue("Product_Instructor_Positioning_Available", out tirednessLevelParam))
                {
                    return true;
                }
                return bool.Parse(tirednessLevelParam.value);
            }
        }

		/// <summary>
		/// Resolved once: the first get calls FillTypes and keeps its list, so later edits to the
		/// dictionary do not change the returned list; while the key is absent FillTypes returns
		/// null and the lookup repeats on every get.
		/// </summary>
		public List<System.Type> TrainingManagerInitializationOrder
		{
			get
			{
				
                if (_trainingManagerInitializationOrder == null)
                    _trainingManagerInitializationOrder = FillTypes("Product_TrainingManagerInitializationList");

				return _trainingManagerInitializationOrder;
			}
		}

		public List<System.Type> ReplaySceneInitializationOrder
		{
			get
			{
				
				// Cada tipo representa la clase que se inicializa para el proceso.
                if (_replaySceneInitializationOrder == null)
                    _replaySceneInitializationOrder = FillTypes("Product_ReplayInitializationList");

				return _replaySceneInitializationOrder;
			}
		}

		public List<System.Type> NetworkSceneInitializationOrder
		{
			get
			{
				
				// Cada tipo representa la clase que se inicializa para el proceso.
                if (_networkSceneInitializationOrder == null)
                    _networkSceneInitializationOrder = FillTypes("Product_NetworkInitializationList");

				return _networkSceneInitializationOrder;
			}
		}

		public List<System.Type> SceneInitializationOrder
		{
			get
			{
				
				// Cada tipo representa la clase que se inicializa para el procesos
                if (_sceneInitializationOrder == null)
                    _sceneInitializationOrder = FillTypes("Product_SceneInitializationList");

				return _sceneInitializationOrder;
			}
		}

		/// <summary>
		/// Type.GetType returns null when the configured name cannot be resolved, and a name
		/// without assembly qualification is searched only in the calling assembly and the core
		/// library; without the key a fixed controller type is returned.
		/// </summary>
		public Type BabelController
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_BabelController", out Param param))
				{
					return Type.GetType(param.value);
				}
				return typeof(ObrirexTruckBabelControllerForRewired);
			}
		}

		public string InputPlayerName
		{
			get
			{
				if(this._overrideValuesOfKeys.TryGetValue("Product_Input_PlayerName", out Param param))
				{
					return param.value;
				}

				return "Default";
			}
		}

		/// <summary>
		/// Same resolution rule as BabelController, with PlatformService as the default type.
		/// </summary>
		public Type PlatformController
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_Platform_Controller", out Param param))
				{
					return Type.GetType(param.value);
				}

				return typeof(PlatformService);
			}
		}

		public bool HasDeformableSurface
		{
			get 
			{
				Param tDeformableSurfaceParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Has_DeformableSurface", out tDeformableSurfaceParam))
				{
					return false;
				}
				return bool.Parse(tDeformableSurfaceParam.value);
			}
		}

		/// <summary>
		/// Optional int with default 1; int.Parse uses the current culture and throws on
		/// non-numeric text.
		/// </summary>
		public int ProductHudMonitorIndexScreen
		{
			get 
			{
				if(this._overrideValuesOfKeys.TryGetValue("Product_Hud_Monitor_Index_Configuration", out Param hudMonitorIndex))
				{
					return int.Parse(hudMonitorIndex.value);
				}
				return 1;
			}
		}

		public string ProductStatisticsFilter
		{
			get 
			{
				if(this._overrideValuesOfKeys.TryGetValue("Product_Statistics_Filter", out Param statisticsFilter))
				{
					return statisticsFilter.value;
				}
				return string.Empty;
			}
		}

		public int ProductScreenNumber
		{
			get {
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Screen_Number", out Param screenNumber))
				{
					return 1;
				}
				return int.Parse(screenNumber.value);
			}
		}

		/// <summary>
		/// Falls back by net mode: without the key, "PIScreenConfiguration" when IsPI is true and
		/// "Default" otherwise.
		/// </summary>
		public string ScreenConfigurations
		{
			get 
			{
				if(this._overrideValuesOfKeys.TryGetValue("Product_Screens_Configuration", out Param screenConfigurationType))
				{
					return screenConfigurationType.value;
				}
				return IsPI ? "PIScreenConfiguration" : "Default";
			}
		}

		/// <summary>
		/// Chains to ScreenConfigurations, so with neither key set and Configuration_NetMode
		/// "CLIENT" the VR value is "PIScreenConfiguration".
		/// </summary>
		public string ScreenConfigurationsVR
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_Screens_Configuration_VR", out Param screenConfigurationType))
				{
					return screenConfigurationType.value;
				}

				return ScreenConfigurations;
			}
		}

		/// <summary>
		/// Without the key a temporary Param is built only to carry the default name chosen by
		/// IsPI, so both branches reach the same return.
		/// </summary>
		public string HudPositionConfiguration
		{
			get 
			{
				Param hudPositionConfigurationParam;
				if(!this._overrideValuesOfKeys.TryGetValue("Product_Hud_Position_Configuration", out hudPositionConfigurationParam))
				{
					if(IsPI)
					{
						hudPositionConfigurationParam = new Param{
						value = "FourScreenHudPIConfiguration"
						};
					}
					else
					{
						hudPositionConfigurationParam = new Param{
						value = "FourScreenHudSimulatorConfiguration"
						};
					}
				}
				return hudPositionConfigurationParam.value;
			}
		}

		/// <summary>
		/// The dashboard screen is returned as text, with "3" when the key is absent.
		/// </summary>
		public string ProductDashboardScreen
		{
			get 
			{
				if(this._overrideValuesOfKeys.TryGetValue("Product_Dashboard_screen", out Param dashboardScreen))
				{
					return dashboardScreen.value;
				}
				return "3";
			}
		}

		/// <summary>
		/// Chains to HudPositionConfiguration, so with neither key set and IsPI false it returns
		/// "FourScreenHudSimulatorConfiguration".
		/// </summary>
		public string HudPositionConfigurationVR
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_Hud_Position_Configuration_VR", out Param hudPositionConfigurationVR))
				{
					return hudPositionConfigurationVR.value;
				}
				return HudPositionConfiguration;
			}
		}

		public string InfractionFilter 
		{ 
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_Infraction_Filter", out Param infractionFilter))
				{
					return infractionFilter.value;
				}

				return null;
			}
		}

		/// <summary>
		/// Keyed without the Product_ prefix, as is OYD_Enabled below; both default to false.
		/// </summary>
		public bool EnableAlgoryx 
		{
			get 
			{
				if (!this._overrideValuesOfKeys.TryGetValue("Algorix_Enabled", out Param enableAlgoryx))
				{
					return false;
				}

				return bool.Parse(enableAlgoryx.value);
			}
		}

		public bool OYDEnabled
		{
			get
			{
				if (!this._overrideValuesOfKeys.TryGetValue("OYD_Enabled", out Param enableOYD))
				{
					return false;
				}

				return bool.Parse(enableOYD.value);
			}
		}

		public string CameraSettings { 
			get{ 
				if (this._overrideValuesOfKeys.TryGetValue ("Product_Camera_Settings", out Param cameraSettings)) {
					return cameraSettings.value;
				}

				return null;
			} 
		}

		/// <summary>
		/// Optional int, 0 when absent; int.Parse throws on non-numeric text.
		/// </summary>
		public int ForkliftWheelMode
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Product_Forklift_WheelMode", out Param wheelMode))
				{
					return int.Parse(wheelMode.value);
				}

				return 0;
			}
		}

		public List<Type> ReplayPluginsInitializationOrder
		{
			get
			{
				if (_replayPluginsInitializationOrder == null)
					_replayPluginsInitializationOrder = FillTypes("Product_ReplayPluginsInitializationList");
				
				return _replayPluginsInitializationOrder;
			}
		}

        public List<Type> ScenePluginInitializationOrder
		{
			get
			{
                if (_scenePluginInitializationOrder == null)
                    _scenePluginInitializationOrder = FillTypes("Product_ScenePluginsInitializationList");

				return _scenePluginInitializationOrder;
			}
		}

		/// <summary>
		/// Turns the key's values into Types in array order, so the list order is the order given
		/// in the file. Type.GetType yields null for names it cannot resolve and those nulls are
		/// kept in place, so three names with one unresolved give three entries, one of them null.
		/// A missing key returns null rather than an empty list.
		/// </summary>
		private List<Type> FillTypes(string key)
		{
            if (!this._overrideValuesOfKeys.TryGetValue(key, out Param param))
                return null;

            // Capacity matches the value count because exactly one entry is added per name.
            var initializationOrder = new List<Type>(param.values.Length);

            for (int i = 0; i < param.values.Length; i++)
                initializationOrder.Add(Type.GetType(param.values[i]));

			return initializationOrder;
		}

		/// <summary>
		/// Volume defaults are locution 10, master 100 and weather 65; present values are parsed
		/// with the invariant culture.
		/// </summary>
		public float LocutionVolume
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Configuration_LocutionVolume", out Param volumeParam))

				{
					return float.Parse(volumeParam.value, System.Globalization.CultureInfo.InvariantCulture);
				}

				return 10f;
			}
		}
		public float VolumeMaster 
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Configuration_VolumeMaster", out Param volumeParam)) 
				{
					return float.Parse(volumeParam.value, System.Globalization.CultureInfo.InvariantCulture);
				}

				return 100f;
			}
		}

		public float WeatherVolume
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Configuration_WeatherVolume", out Param volumeParam))
				{
					return float.Parse(volumeParam.value, System.Globalization.CultureInfo.InvariantCulture);
				}

				return 65f;
			}
		}

		/// <summary>
		/// This and the password property below fall back to fixed literals when their
		/// Configuration_ keys are absent.
		/// </summary>
		public string ProductConfigurationLogonFileName
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Configuration_LogonFileName", out Param param))
				{
					return param.value;
				}

				return "Fenbeto";
			}
		}

		public string ProductConfigurationLogonFilePassword
		{
			get
			{
				if (this._overrideValuesOfKeys.TryGetValue("Configuration_LogonFilePassword", out Param param))
				{
					return param.value;
				}

				return "LOGON_FILE_PASSWORD";
			}
		}
		#endregion
	}
}
