/*
 * Central key/value configuration service that merges several parameter sources and loads the
 * product's data files. Initialize must run before any value is read. It fills the parameter
 * tables, loads the product model from the product and country keys, and then loads either
 * instructor and camera data or result parameters. It finishes with the parameter and exercise
 * databases. Every read goes through GetStrValue, which picks the first source holding the key and
 * then filters the value through PlayerPrefs and the key's allowed values. The typed getters and
 * setters, the cached product lists and the settings forwarding all build on these tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Serialization;
using System.IO;
using TellaDor.Exceptions;
using UnityEngine;
using TellaDor.Services;
using Zenject;

namespace TellaDor.Configuration
{
    public class Configuration : IGlobalService, IConfiguration, IConfigurationWritable
    {
        /// <summary>
        /// Prefix for log lines, built by StringUtils.RemoveNamespaceFromClassName from the
        /// IConfiguration type name.
        /// </summary>
        private readonly string _logTag = StringUtils.RemoveNamespaceFromClassName(typeof(IConfiguration).ToString());
        public const string ROOT_XML_TAG = "Configuration";
        public const string SERVICE_NAME = "Configuration";
        public const string SIM_CONFIG_PATH = "MainConfigPath";
        public const string SIM_PRODUCT_PATH = "ProductConfigPath";

        /// <summary>
        /// Caches behind the Product* properties. Each is filled on first read and never rebuilt,
        /// even if the exercise templates change later.
        /// </summary>
        List<string> _productVehicles;
        List<string> _productScenes;
        List<string> _productExercises;
        List<string> _productWeathers;
        Dictionary<string, ExerciseTemplate> _exerciseTemplates;

        private ConfigurableSettingsManager _configurableSettingsManager;

        /// <summary>
        /// Lookup priority across the tables: override entries first, then web-service entries from
        /// SimFleetConfig.xml, then the product model's parameters, and these defaults last.
        /// </summary>
        protected Dictionary<string, Param> _defaultValuesOfKeys;
        protected Dictionary<string, Param> _webservicesValuesOfKeys;
        protected Dictionary<string, Param> _overrideValuesOfKeys;

        protected ConfigurationParamDB _configParamDB;
        protected ResultDB _resultDB;
        protected FoscamConfigDB _foscamDB;
        protected IConfigInstructor _configInstructor;

      
        /// <summary>
        /// Zenject fills this only if a binding with Id "overrideParams" exists. Otherwise it stays
        /// null and Initialize skips it.
        /// </summary>
        [InjectOptional(Id = "overrideParams")]
        private List<Param> m_overrideParams;
        public Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB
        {
            get {
                return _exerciseTemplates;
            }
        }
        public string ServiceName
        {
            get { return SERVICE_NAME; }
        }

        public FoscamConfigDB FoscamConfigurationDB
        {
            get { return _foscamDB; }
        }

        public ParamDB OriginalSimParametersDB { get; private set; }

        public bool IsServiceReady { get; private set; }

        public void InitializeDefaultValues()
        {
            // The Temp directory is created relative to the process's working directory, not under
            // Application.dataPath.
            if (!Directory.Exists("Temp")) {
                Directory.CreateDirectory("Temp");
            }
            // default configuration is store
            string configFilePath = Application.dataPath + "/configuration/Application.xml";
            string localConfig = Application.dataPath + "/configuration/Application.Local.xml";
            // In the editor, an existing Application.Local.xml replaces Application.xml entirely;
            // its entries are not merged with the shared file.
            if (File.Exists(localConfig)  && Application.isEditor) {
                configFilePath = localConfig;
            }
            LoadConfigFile(configFilePath, out _defaultValuesOfKeys);
            Debug.Log(_logTag +  " Loaded default values from " + configFilePath);
        }

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            // Do not check for any relationship to other services
            // in this method
            if (OnServiceReady != null)
            {
                // Only raises OnServiceReady. It neither loads tables nor sets IsServiceReady,
                // which only Initialize sets.
                OnServiceReady(this);
            }
        }

        public void Initialize()
        {
            // The override table must exist before the gameobject and command-line passes below
            // write into it.
            _overrideValuesOfKeys = new Dictionary<string, Param>();
            _exerciseTemplates = new Dictionary<string, ExerciseTemplate>();
            InitializeDefaultValues();
            // Webservices connection information must be saved
            // in a file, due to sim can't communicate with WS
            // to download the information
            try
            {                
                // Any exception while loading SimFleetConfig.xml, not only a missing file, is
                // logged and replaced by an empty table. Lookups then fall through to the product
                // model and the defaults.
                LoadConfigFile(Application.dataPath + "/configuration/products/SimFleetConfig.xml", out _webservicesValuesOfKeys);
                Debug.Log(_logTag + " Loaded SimFleet values from SimFleetConfig.xml file");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogWarning(_logTag + " SimFleetConfig.xml doesn't exists");
                _webservicesValuesOfKeys = new Dictionary<string, Param>(1);
            }

            // Look for override parameters entered via gameobject
            Debug.Log(_logTag + " Overriding parameters from gameobject");
            if (m_overrideParams != null)
            {
                foreach (Param param in m_overrideParams)
                {
                    Debug.Log(_logTag + " " + "Set new value [" + param.key + "] = [" + param.value + "] - ["+ param.values +"]");
                    // Command-line values are parsed after this loop, so they replace gameobject
                    // entries that have the same key.
                    _overrideValuesOfKeys[param.key] = param;
                }
            }

            // Look for override parameters entered at command line
            Debug.Log(_logTag + " Overriding parameters from command line");
            ParseCommandLineArgs();

            // ProductModel is still null at this point, so these two keys resolve only from
            // overrides, SimFleet values or defaults.
            string productModel = GetStrValue("Configuration_ProductModel");           
            string country = GetStrValue("Configuration_Country");          
          
            IProductModel pModel = ProductModelFromFile.Load(productModel,country);
            
            ProductModel = pModel;
        
            // Only one branch runs, so either the instructor config and Foscam DB are set or the
            // ResultDB is set. The getters for the other branch return null. The Foscam DB can
            // also be null when its file is missing.
            if (pModel.IsPI)
            {
                 _configInstructor = new ConfigInstructor(pModel.ProductInstructorVehicle, pModel.ProductInstVehicleTransmission, pModel.ProductInstVehicleBillboard);
                _foscamDB = FoscamConfigDB.LoadConfigFile(Application.dataPath + "/../FoscamConfig.xml");
            }
            else
            {
                _resultDB = ResultDB.LoadConfigFile(Application.dataPath + "/configuration/data/ResultsParameters.xml");
                _resultDB.SaveOriginalValues();
            }

            // Exercise loading must follow the ProductModel assignment, because LoadExercise and
            // ProductExercises both read the model.
            LoadParamDB();
            LoadExercise(country);
            // Write and GetSetting forward to this manager, so they throw NullReferenceException
            // if called before Initialize reaches this line.
            _configurableSettingsManager = new ConfigurableSettingsManager();
            IsServiceReady = true;
            Debug.Log(_logTag +  " Configuration ready");
        }

        void LoadExercise(string country) 
        {
            // Exact, case-sensitive comparison: only a ProductRoot of "TM" takes the
            // training-manager path.
            if (ProductModel.ProductRoot.Equals("TM")) 
            {
                LoadTrainingManagerExercises(country);
            }
            else 
            {
                LoadProductExercise();                
            }   
        }

        private void LoadProductExercise() 
        {
            // Cargar todos los xml de cada uno de los ejercicios
            foreach (string exercise in ProductExercises)
            {
                // Each exercise name selects its own file, <name>.xml. It is read with
                // isTmExercise false, so builds decrypt it. Only the template whose Id equals the
                // name is kept.
                ExerciseTemplateDB templateDB = ExerciseTemplateDB.LoadExerciseTemplateFile(Application.dataPath + "/configuration/data/ExercisesTemplates/" + exercise + ".xml",false);               
                // Dictionary.Add throws if an exercise name appears twice. If the file holds no
                // template with that Id, GetTemplate returns null and null is stored for the name.
                _exerciseTemplates.Add(exercise,  templateDB.GetTemplate(exercise));
                
            }
           
        }   

        void LoadTrainingManagerExercises(string country) 
        {

            // When the model lists no exercises, the model named by Configuration_TMBaseProduct is
            // loaded for the same country, and copies of its exercise and bundle arrays are put
            // into the current model. This must happen before ProductExercises is first read,
            // because that property caches its list.
            if (ObjectUtil.IsNull(ProductModel.AvailableExercises) || ProductModel.AvailableExercises.Length < 1)
            {

                IProductModel pModel = ProductModelFromFile.Load(TMBaseProduct, country);

                ProductModel.AvailableExercises = pModel.AvailableExercises.Clone() as string[];
                ProductModel.CompatibleBundles = pModel.CompatibleBundles.Clone() as string[];
            }


            LoadProductExercise();
        }

        void LoadParamDB()
        {
            OriginalSimParametersDB = ParamDB.LoadConfigFile(Application.dataPath + "/configuration/data/ExerciseParameters.xml");
            _configParamDB = ConfigurationParamDB.LoadConfigFile(Application.dataPath + "/configuration/data/ConfigurationParameters.xml");
        }

        void ParseCommandLineArgs()
        {
            // The first element is normally the executable path. No key is set yet when it is
            // seen, so it is skipped like any other value before the first key.
            string[] commandLine = System.Environment.GetCommandLineArgs();
            Debug.Log(string.Format("{0} Parsing {1} args ", ServiceName, commandLine.Length));
            string keyToSet = null;
            bool isNewKey = false;
            foreach (string arg in commandLine)
            {
                string argTrim = arg.Trim();
                // Any token starting with "-", a negative number included, starts a new key with
                // the dash removed. A key with no following token is never stored.
                if (argTrim.StartsWith("-"))
                {
                    Debug.Log("Arg stored" + argTrim );
                    keyToSet = argTrim.Substring(1);
                    isNewKey = true;
                }
                else if (keyToSet != null)
                {
                    Debug.Log(ServiceName + " Set value " + keyToSet + " to " + argTrim);
                    // The first token after a key sets both value and values. Later tokens only
                    // append to values. For example, "-Configuration_Language EN ES" gives value
                    // "EN" and values ["EN","ES"].
                    if (isNewKey)
                    {                   
                        _overrideValuesOfKeys[keyToSet] = new Param(keyToSet, argTrim, new string[] { argTrim });
                        isNewKey = false;
                    }
                    else
                    {
                        List<string> newValues = new List<string>(_overrideValuesOfKeys[keyToSet].values) { argTrim };
                        _overrideValuesOfKeys[keyToSet].values = newValues.ToArray();
                    }
                }
            }
        }

        protected float _ClosePopupDefaultTimeout;
        /// <summary>
        /// Read and parsed from the configuration on every access, not cached.
        /// </summary>
        public virtual float ClosePopupDefaultTimeout
        {
            get
            {
                return GetFloatValue("Configuration_ClosePopupDefaultTimeout");
            }
        }

        protected IProductModel _ProductModel;
        public virtual IProductModel ProductModel
        {
            get
            {
                return _ProductModel;
            }
            private set
            {
                _ProductModel = value;
            }
        }
        public string Language
        {
            get
            {
                    return GetStrValue("Configuration_Language");
                
            }
        }

        public string TMBaseProduct
        {
            get
            {
                    return GetStrValue("Configuration_TMBaseProduct");
                
            }
        }

        public string TTSLanguage
        {
            get
            {
               return GetStrValue("Configuration_TTS_Language");
            }
        }
        public string Country
        {
            get
            {
                return GetStrValue("Configuration_Country");
            }
        }

        protected NETWORK_MODE _NetworkMode;
        public NETWORK_MODE NetworkMode
        {
            get
            {
                // Parsed once and then cached. Enum.Parse throws if the configured name is not a
                // NETWORK_MODE member.
                if (_NetworkMode == NETWORK_MODE.UNDEFINED)
                    _NetworkMode = (NETWORK_MODE)Enum.Parse(typeof(NETWORK_MODE), GetStrValue("Configuration_NetMode"));
                return _NetworkMode;
            }
        }

        /// <summary>
        /// Returns the allowed values of a key, using the same source priority as GetStrValue. It
        /// throws SMKException if no source has the key.
        /// </summary>
        public string[] GetStrDomain(string key)
        {
            if (_overrideValuesOfKeys.ContainsKey(key))
            {
                return _overrideValuesOfKeys[key].values;
            }

            if (_webservicesValuesOfKeys.ContainsKey(key))
            {
                return _webservicesValuesOfKeys[key].values;
            }

            if (ProductModel != null && ProductModel.ProductParameters.ContainsKey(key))
            {
                return ProductModel.ProductParameters[key].values;
            }

            if (_defaultValuesOfKeys.ContainsKey(key))
            {
                return _defaultValuesOfKeys[key].values;
            }

            throw new SMKException(0, 1, "No existe dominio para la clave " + key);
        }

        public string GetStrValue(string key)
        {
            string value;
            // The branch order sets the priority. The first table holding the key wins, even if a
            // later table has a different value. An absent key throws SMKException.
            if (_overrideValuesOfKeys.ContainsKey(key))
            {
                value = _overrideValuesOfKeys[key].value;
            }
            else if (_webservicesValuesOfKeys.ContainsKey(key))
            {
                value = _webservicesValuesOfKeys[key].value;
            }
            else if (ProductModel != null && ProductModel.ProductParameters.ContainsKey(key))
            {
                value = ProductModel.ProductParameters[key].value;
            }       
            else if (_defaultValuesOfKeys.ContainsKey(key))
            {
                value = _defaultValuesOfKeys[key].value;
            }
            else
            {
                throw new SMKException(0, 1, "No existe valor para la clave " + key);
            }

            // A value saved in PlayerPrefs under the same key takes the place of the table value,
            // but only if it lies in the key's domain.
            string localValue = PlayerPrefs.GetString(key, value);
            string[] validValues = GetStrDomain(key);
            if (validValues != null && validValues.Length != 0)
            {
                // With domain ["ES","EN"] and table value "ES": a stored "EN" returns "EN", and a
                // stored "FR" returns "ES" because it is the first allowed value. When the domain
                // is null or empty, the table value is returned and PlayerPrefs is ignored.
                value = validValues.Contains(localValue) ? localValue : validValues[0];
            }
            return value;
        }

        public int GetSoftwareType()
        {
            return ProductModel.ProductId;
        }


        public ConfigurationParamDB ConfigurationParametersDB
        {
            get { return _configParamDB; }
        }

        public ResultDB ResultsParametersDB
        {
            get { return _resultDB; }
        }

        public IConfigInstructor ConfigurationInstructor
        {
            get { return _configInstructor; }
        }

        public bool FeedRegistry
        {
            get { return GetBoolValue("Debug_Feed_Registry", true); }
        }
        public bool IsOtherSimulatorInstanceRunning { get; set; }
        public string[] validProcesses { get; set; }
      

        public float GetFloatValue(string key)
        {
            // Parsed with the invariant culture, so "." is the decimal separator. AllowParentheses
            // makes "(1.5)" read as -1.5.
            return float.Parse(GetStrValue(key), NumberStyles.Float | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
        }

        public int GetIntValue(string key)
        {
            // Unlike GetFloatValue, this uses the current culture.
            return int.Parse(GetStrValue(key));
        }

        public bool GetBoolValue(string key, bool defaultValue)
        {
            bool result;
            // bool.TryParse ignores case. Text it cannot parse gives defaultValue, but a missing
            // key still throws, because GetStrValue throws first.
            if (bool.TryParse(GetStrValue(key), out result))
            {
                return result;
            }
            
            return defaultValue;
        }

        public void SetStrValue(string key, string val)
        {
            // Writes into the first table that holds the key, so the new value is what GetStrValue
            // finds next. Unknown keys are ignored. PlayerPrefs is not touched, so a stored
            // PlayerPrefs value within the domain still wins on reads.
            if (_overrideValuesOfKeys.ContainsKey(key))
            {
                _overrideValuesOfKeys[key].value = val;
            }
            else if (_webservicesValuesOfKeys.ContainsKey(key))
            {
                _webservicesValuesOfKeys[key].value = val;
            }
            else if (ProductModel != null && ProductModel.ProductParameters.ContainsKey(key))
            {
                ProductModel.ProductParameters[key].value = val;
            }
            else if (_defaultValuesOfKeys.ContainsKey(key))
            {
                _defaultValuesOfKeys[key].value = val;
            }
        }

        public void SetFloatValue(string key, float val)
        {
            // Invariant culture, so GetFloatValue reads the value back the same way.
            SetStrValue(key, val.ToString(CultureInfo.InvariantCulture));
        }

        public void SetIntValue(string key, int val)
        {
            SetStrValue(key, val.ToString());
        }

        public string[] ProductWeathers
        {
            get
            {
                if (ObjectUtil.IsNull(_productWeathers))
                {
                    _productWeathers = new List<string>();
                    // Only the template that the dictionary enumerates first is used. Indexing [0]
                    // throws when no templates are loaded. Weather names are deduplicated in
                    // first-seen order.
                    foreach (string weather in _exerciseTemplates.Values.ToList()[0].Parameters.ToList().Find(x => x.key.Equals("WEATHER_TYPE")).values)
                    {
                        if (!_productWeathers.Contains(weather))
                        {
                            _productWeathers.Add(weather);
                        }
                    }
                }

               
                return _productWeathers.ToArray();
            }
        }

        public string[] ProductVehicles
        {
            get
            {
                if (ObjectUtil.IsNull(_productVehicles))
                {
                    _productVehicles = new List<string>();
                    // Collects VEHICLE_TYPE values across every template, deduplicated in
                    // first-seen order.
                    foreach (ExerciseTemplate exerciseTemplate in _exerciseTemplates.Values)
                    {
                        foreach (string vehicle in exerciseTemplate.Parameters.ToList().Find(x=> x.key.Equals("VEHICLE_TYPE")).values)
                        {
                            if (!_productVehicles.Contains(vehicle))
                            {
                                _productVehicles.Add(vehicle);
                            }
                        }
                    }
                }
                return _productVehicles.ToArray();
            }
        }

        public string[] ProductScenes
        {
            get
            {
                if (ObjectUtil.IsNull(_productScenes))
                {
                    _productScenes = new List<string>();
                    foreach (ExerciseTemplate exerciseTemplate in _exerciseTemplates.Values)
                    {
                        // Same as ProductVehicles, but for SCENARIO values.
                        foreach (string scene in exerciseTemplate.Parameters.ToList().Find(x => x.key.Equals("SCENARIO")).values)
                        {
                            if (!_productScenes.Contains(scene))
                            {
                                _productScenes.Add(scene);
                            }
                        }
                    }
                }

               
                return _productScenes.ToArray();
            }
        }

        public string[] ProductExercises
        {
            get
            {
                if (ObjectUtil.IsNull(_productExercises))
                {
                    // A copy of the model's array is cached on first read. Each call then returns
                    // a new array built from that cache.
                    string[] exercises = this._ProductModel.AvailableExercises.Clone() as string[];
                    _productExercises = new List<string>(exercises);
                }


                return _productExercises.ToArray();
            }
        }

        /// <summary>
        /// Load global configuration file
        /// </summary>
        private void LoadConfigFile(string configFilePath, out Dictionary<string, Param> to)
        {
            to = ParamUtils.LoadParamFile(configFilePath, ROOT_XML_TAG);
        }

        private void SaveConfigFile(string configFilePath)
        {
            // FileMode.Create overwrites an existing file. Only the defaults table is written, as
            // a Param array under the Configuration root element.
            var stream = new FileStream(configFilePath, FileMode.Create);
            var objectSerializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute() { ElementName = ROOT_XML_TAG });
            objectSerializer.Serialize(stream, _defaultValuesOfKeys.Select(obj => obj.Value).ToArray());
            stream.Flush();
            stream.Close();
        }


        public void Write(IService service, IConfigurationSettings settings)
        {
            _configurableSettingsManager.Write(service, settings);
        }

        public T GetSetting<T>() where T : ConfigurableSetting
        {
            return _configurableSettingsManager.GetSetting<T>();
        }

        //Sobreescribe los valores de key de la configuración a partir de un Dictionary string - string.
        public void SetConfigurationParams(Dictionary<string, string> configParams)
        {
            // Each pair goes through SetStrValue, so the same table priority applies and keys
            // absent from every table change nothing.
            foreach (string key in configParams.Keys)
            {
                SetStrValue(key, configParams[key]);
            }
        }
    }
}
