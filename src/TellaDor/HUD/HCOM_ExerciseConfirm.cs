/*
 * Fills the exercise confirmation panel with one info row per exercise parameter and then moves
 * input focus to one of its buttons. Each parameter is looked up in the injected parameter
 * database, and its category decides whether its row goes into the scenario/ambient grid or the
 * vehicle grid. A row is hidden when the chosen scenario, the weather, the vehicle type found in
 * the vehicle database by its menu key, or the product model says the feature is absent. Rows that
 * stay visible get a localized title and value. InitializeComponent must run before ShowComponent,
 * because showing reads the grids and buttons from the stored descriptor.
 */
using Exercises;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_ExerciseConfirm : AbstractHComponent
    {
        IConfiguration       configuration   ;
        ILocalizationService localization    ;
        IVehicleDatabaseService vehicleDb;        
        ParamDB              _paramDB        ;
        private bool hasTraffic;


        protected HDES_ExerciseConfirm ScenaryAmbientDescriptor;


        /// <summary>
        /// Zenject calls this method after construction and passes in the bound services.
        /// </summary>
        [Inject]
        void OnInject(IConfiguration configuration, ILocalizationService localization, IVehicleDatabaseService vehicleDatabase)
        {
            this.configuration   = configuration  ;
            this.localization    = localization   ;
            this.vehicleDb       = vehicleDatabase;

            // Every lookup in CreateParamsHUDElement uses this cached database, so it has to be
            // set here, before the component is shown.
            _paramDB = this.configuration.OriginalSimParametersDB;
        }


        /// <summary>
        /// Stores the descriptor cast to its concrete type; ShowComponent and firtSelectedObject
        /// read its grids and buttons, so this must run first.
        /// </summary>
        override public void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            ScenaryAmbientDescriptor = (HDES_ExerciseConfirm)descriptor;
        }

        override public void ShowComponent(object screenData)
        {
            // The "as" cast gives null for any other data type. The rows are then left as they
            // were, but focus is still moved.
            HUDExerciseConfirmScreenData paramsScreenData = screenData as HUDExerciseConfirmScreenData;
            if (paramsScreenData != null)
                CreateParamsHUDElement(paramsScreenData);
             
            // Gives the EventSystem a selected object so that keyboard or gamepad navigation
            // starts on the confirm panel's button.
            EventSystem.current.SetSelectedGameObject(firtSelectedObject);
        }

        void CreateParamsHUDElement(HUDExerciseConfirmScreenData paramsScreenData)
        {
            // Every row, in both grids, is an instance of this one prefab loaded from Resources.
            GameObject fieldPrefab = Resources.Load<GameObject>("XMLParamsInfoButton");
            // Clears the rows from any earlier show, so showing the screen again does not add
            // duplicates.
            HUDTools.DestroyChildren(ScenaryAmbientDescriptor.gridScenaryParameters.transform);
            HUDTools.DestroyChildren(ScenaryAmbientDescriptor.gridVehicleParameters.transform);

            // Used as the menu key for every vehicleDb.GetByMenuKey check below; it falls back to
            // an empty string when the entry is null.
            string vehicleType = paramsScreenData.Params["VEHICLE_TYPE"].IsNotNull() ? paramsScreenData.Params["VEHICLE_TYPE"] : string.Empty;
            // The two flags start as true, so a row is shown unless an earlier SCENARIO or
            // WEATHER_TYPE entry turns its flag off.
            bool hasStiffnessAvailable = true;

            bool hasTrafficDensity = true;

            // Order matters: only entries enumerated after SCENARIO or WEATHER_TYPE see the flags
            // those entries set; entries enumerated before them see the default true.
            foreach (var param in paramsScreenData.Params)
            {
                // The parameter's metadata supplies its category, its localization title and the
                // definitions of its allowed values.
                ExerciseParam exerciseParam = _paramDB.GetParamByID(param.Key);

                // SCENARIO/AMBIENT PARAMS
                if (exerciseParam.Category.Equals("PracticeCategory") || exerciseParam.Category.Equals("AmbientPresetCategory") || exerciseParam.Category.Equals("UserCategory")) 
                {
                    // A row is created even when it will be hidden. Hidden rows are only
                    // deactivated, and their title and value are never set.
                    GameObject newChild = HUDTools.AddChild(ScenaryAmbientDescriptor.gridScenaryParameters.gameObject, fieldPrefab);
                    HDES_InfoParam xmlParam = newChild.GetComponent<HDES_InfoParam>();

                    if (xmlParam != null)
                    {
                        if (param.Key.Equals("SCENARIO") && exerciseParam.GetValue(param.Value) != null)
                        {
                            // Example: if the chosen scenario value has HasTraffic "0", the flag
                            // becomes false and a later TRAFFIC_INTENSITY row is deactivated.
                            hasTrafficDensity = exerciseParam.GetValue(param.Value).HasTraffic.Equals("1");
                        }

                        if (param.Key.Equals("WEATHER_TYPE") && exerciseParam.GetValue(param.Value) != null)
                        {
                            // Likewise, a weather value whose HasIntensity is not "1" hides a
                            // later WEATHER_INTENSITY row.
                            hasStiffnessAvailable = exerciseParam.GetValue(param.Value).HasIntensity.Equals("1");
                        }

                        if (param.Key.Equals("TRAFFIC_INTENSITY") && !hasTrafficDensity)
                        {
                            newChild.SetActive(false);
                        }
                        else if(param.Key.Equals("WEATHER_INTENSITY") && !hasStiffnessAvailable)
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("SNOW_THICKNESS") && !vehicleDb.GetByMenuKey(vehicleType).HasSnowThickness())
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("WIND_DIRECTION") && !vehicleDb.GetByMenuKey(vehicleType).HasWindDirection())
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("WIND_INTENSITY") && !vehicleDb.GetByMenuKey(vehicleType).HasWindIntensity())
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("BREATHALYZER_LEVEL") && !configuration.ProductModel.ProductHasBreathalyzerLevel)
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("TIREDNESS_LEVEL") && !configuration.ProductModel.ProductHasTirednessLevel)
                        {
                            newChild.SetActive(false);
                        }
                        else
                        {
                            // Set Title
                            xmlParam.m_Title.text = localization.Get(exerciseParam.Title);

                            //Set Value
                            if (exerciseParam.GetValue(param.Value) != null)
                            {
                                // The stored raw value is shown through its ShowValueAs
                                // localization key, not as the raw value.
                                xmlParam.SetParamValue(localization.Get(exerciseParam.GetValue(param.Value).ShowValueAs));
                            }
                            else
                            {
                                // A value that is not among the parameter's defined values is
                                // shown as a dash.
                                xmlParam.SetParamValue("-");
                            }
                        }
                    }
                }
                // VEHICLE PARAMS
                else
                {
                    // Every category other than the three above, vehicle parameters included, ends
                    // up in this grid.
                    GameObject newChild = HUDTools.AddChild(ScenaryAmbientDescriptor.gridVehicleParameters.gameObject, fieldPrefab);
                    HDES_InfoParam xmlParam = newChild.GetComponent<HDES_InfoParam>();

                    if (xmlParam != null)
                    {

                        if (param.Key.Equals("CHARGE_TYPE") && !vehicleDb.GetByMenuKey(vehicleType).AllowableLoadType())
                        {
                            newChild.SetActive(false);
                        }

                        // This chain starts a new if, so a CHARGE_TYPE row also reaches the final
                        // else block, where the load-type check below catches it again.
                        if (param.Key.Equals("POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleType).LongitudinalLoadPosition())
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("LAT_POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleType).LateralLoadPosition())
                        {
                            newChild.SetActive(false);
                        }
                        else if (param.Key.Equals("VERT_POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleType).VerticalLoadPosition())
                        {
                            newChild.SetActive(false);
                        }
                        else
                        {
                            // When the vehicle allows no load type, both the load type and the
                            // load weight rows are hidden. The continue skips filling them and
                            // moves on to the next parameter.
                            if (param.Key.Equals("CHARGE_TYPE") || param.Key.Equals("WEIGHT_CHARGE"))
                            {
                                if (!vehicleDb.GetByMenuKey(vehicleType).AllowableLoadType())
                                {
                                    newChild.SetActive(false);
                                    continue;
                                }
                            }

                            // Each on-board equipment row is hidden when the selected vehicle type
                            // in the database does not report that device.
                            if (param.Key.Equals("BLIND_SPOT_SENSOR") && !vehicleDb.GetByMenuKey(vehicleType).BlindSpotOnBoardOnBoard())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("CHARGE_VISCOSITY") && !vehicleDb.GetByMenuKey(vehicleType).AllowableLoadViscosity())
                            {
                                newChild.SetActive(false);
                            }
                            else if(param.Key.Equals("SPEED_LIMITER") && !vehicleDb.GetByMenuKey(vehicleType).SpeedLimiterOnBoard())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("CRUISE_SPEED") && !vehicleDb.GetByMenuKey(vehicleType).CruiseSpeedOnBoard())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("PARKING_SENSOR") && !vehicleDb.GetByMenuKey(vehicleType).ParkingSensorOnBoard())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("CHAINS") && !vehicleDb.GetByMenuKey(vehicleType).HasChainsAvailable())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("ABS") && !vehicleDb.GetByMenuKey(vehicleType).ABS())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("ASR") && !vehicleDb.GetByMenuKey(vehicleType).ASR())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("ESP") && !vehicleDb.GetByMenuKey(vehicleType).ESP())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("INCLINOMETER") && !vehicleDb.GetByMenuKey(vehicleType).Inclinometer())
                            {
                                newChild.SetActive(false);
                            }
                            else if (param.Key.Equals("BRAKE_ASSISTANT") && !vehicleDb.GetByMenuKey(vehicleType).BrakeAssistantDevice())
                            {
                                newChild.SetActive(false);
                            }
                            else
                            {
                                // Set Title
                                xmlParam.m_Title.text = localization.Get(exerciseParam.Title);

                                //Set Value
                                if (exerciseParam.GetValue(param.Value) != null)
                                {
                                    xmlParam.SetParamValue(localization.Get(exerciseParam.GetValue(param.Value).ShowValueAs));
                                }
                                else
                                {
                                    xmlParam.SetParamValue("-");
                                }
                            }
                        }
                    }
                }
            }

            // Forces the grids to lay out the rows that were just added, for both axes.
            ScenaryAmbientDescriptor.gridScenaryParameters.SetLayoutHorizontal();
            ScenaryAmbientDescriptor.gridScenaryParameters.SetLayoutVertical();

            ScenaryAmbientDescriptor.gridVehicleParameters.SetLayoutHorizontal();
            ScenaryAmbientDescriptor.gridVehicleParameters.SetLayoutVertical();

            // Frees assets no longer referenced, such as the rows destroyed above, and then
            // requests a garbage collection.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
         
        /// <summary>
        /// Focus fallback order: the accept button, then the cancel button, then this component's
        /// own GameObject. Unity's overloaded null check also treats destroyed objects as missing.
        /// </summary>
        public GameObject firtSelectedObject
        {
            get {

                if ( ScenaryAmbientDescriptor.acceptButton != null)
                    return ScenaryAmbientDescriptor.acceptButton;

                else if ( ScenaryAmbientDescriptor.cancelButton != null)
                    return ScenaryAmbientDescriptor.cancelButton;
 
                return gameObject;
            }
        }

    }
}
