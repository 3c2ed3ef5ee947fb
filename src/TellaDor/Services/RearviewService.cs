/*
 * Manages the vehicle's rearview mirror cameras for a scene. Once the main vehicle is ready, or at
 * once in replay mode, it places the mirror pivots and applies a per-mirror camera configuration
 * loaded from Resources. It also collects the mirror materials used by the left and right switches
 * and sets up Enviro sky rendering on the mirror cameras. Each Tick, a button cycles through the
 * mirrors in IdOrder, showing a popup and steering the chosen camera with the rearview axes until
 * the popup times out. The primary mirrors can be randomized and checked against an accepted angle
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using TellaDor.HUD;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Implementing ITickable lets Zenject call Tick each frame, and Tick does nothing until
    /// IsServiceReady is set.
    /// </summary>
    public class RearviewService : AbstractService, IRearviewService, ITickable
    {
        /// <summary>
        /// Seconds the mirror popup stays open after the last selection or axis input; the Range
        /// attribute limits Inspector values to 1 through 5.
        /// </summary>
        [Range(1.0f, 5.0f)] public float rearviewConfigurationPopupTimeout = 5f;

        private IInputService inputService;
        private IGUIService _guiService;
        private SimulatorModes.ISimulatorModes simMode;
        private IVehicleService vehicleService;
        private IVehicleFactoryService vehicleFactoryService;
        private IInputMapService inputmapService;
        private Services.EnvironmentService.IEnvironmentService environmentService;
        /// <summary>
        /// Field-injected; the Enviro setup on the mirror cameras runs only when this equals the
        /// Unity environment type.
        /// </summary>
        [Inject] private Services.EnvironmentService.EnvironmentInstaller.Settings.EnvironmentType environmentType;

        private GameObject _camera;
        /// <summary>
        /// Time.time of the last mirror selection or non-zero axis input; CheckToHidePopup measures
        /// the timeout from here.
        /// </summary>
        private float _popupStartTime;
        /// <summary>
        /// Set when a mirror is selected and cleared when the popup closes, so Tick runs the
        /// timeout check only while a popup is shown.
        /// </summary>
        private bool _checkForTimeout;

        private const string LogTag = "RearviewService";

        /// <summary>
        /// Mirrors registered through AddRearview or the Rearviews setter. LoadConfiguration sorts
        /// them by IdOrder, which is the order OnNextCameraConf cycles through.
        /// </summary>
        private List<RearviewDescriptor> _rearviews = new List<RearviewDescriptor>();
        /// <summary>
        /// Mirrors whose configuration has HIGH or MID_HIGH render priority; only these are
        /// randomized and checked.
        /// </summary>
        private List<RearviewDescriptor> _primaryRearviews = new List<RearviewDescriptor>();
        /// <summary>
        /// Mirrors with any other matching priority; a mirror with no matching configuration goes
        /// in neither list.
        /// </summary>
        private List<RearviewDescriptor> _secondaryRearviews = new List<RearviewDescriptor>();
        /// <summary>
        /// Every RearviewDescriptor under the pivots, or under the replay scene root; it is only
        /// compared in count against _rearviews.
        /// </summary>
        private RearviewDescriptor[] _initialRearviewsDescriptor;
        /// <summary>
        /// Static, so this list is shared by all instances. SetConfigurationRearview adds one
        /// camera per mirror, the Enviro setup walks the list, and FinalizeInScene clears it.
        /// </summary>
        private static List<Camera> _rearviewCameras = new List<Camera>();

        /// <summary>
        /// The mirror being steered by the rearview axes; null when none is selected or after the
        /// popup times out.
        /// </summary>
        private RearviewDescriptor currentRearview;

        /// <summary>
        /// Starts at -1 so the first press of the next-mirror button selects index 0.
        /// </summary>
        private int currentRearviewIndex = -1;
        private RearviewConfiguration _rearviewsConfigurations;

        /// <summary>
        /// Selection highlight renderers keyed by object name; OnNextCameraConf looks them up as
        /// Selection_ plus the mirror's name.
        /// </summary>
        private Dictionary<string, SkinnedMeshRenderer> _selectionRearviewsDictionary = new Dictionary<string, SkinnedMeshRenderer>();
        private SkinnedMeshRenderer currentSeletionRearview;
        private List<SkinnedMeshRenderer> _rearviewsDescriptor = new List<SkinnedMeshRenderer>();

        private const string leftCons = "Left";
        private const string rightCons = "Right";
        /// <summary>
        /// Shared materials on the left or right mirror renderers that use the unlit shader; the
        /// switch methods set their _State property.
        /// </summary>
        private List<Material> _leftMaterialRearview = new List<Material>();
        private List<Material> _rightMaterialRearview = new List<Material>();
        private string shaderUnlit = "CustomShaders/DefaultUnlit";
        /// <summary>
        /// Root of the instantiated mirror pivots. It stays null in replay mode, where nothing is
        /// instantiated, so FinalizeInScene then skips the teardown.
        /// </summary>
        private GameObject _rearviewPivots;

        /// <summary>
        /// Accepted mirror angle range, -3 to 3 on x and y with z fixed at 0, used both to check
        /// and to randomize the primary mirrors.
        /// </summary>
        private Vector3 _correctAnglesMinValue = new Vector3(-3, -3, 0);
        private Vector3 _correctAnglesMaxValue = new Vector3(3, 3, 0);
        /// <summary>
        /// Wider bounds, -6 to 7 on x and -10 to 9 on y, passed to RandomizeSingleMirror together
        /// with the accepted range.
        /// </summary>
        private Vector3 _randomCapAnglesMinValue = new Vector3(-6, -10, 0);
        private Vector3 _randomCapAnglesMaxValue = new Vector3(7, 9, 0);

        public RearviewService(ServiceHelper serviceHelper, IInputService inputService, IGUIService guiService, SimulatorModes.ISimulatorModes simMode, IVehicleService vehicleService, IVehicleFactoryService vehicleFactoryService, IInputMapService inputmapService, Services.EnvironmentService.IEnvironmentService environmentService)
            : base(serviceHelper)
        {
            this.inputService = inputService;
            _guiService = guiService;
            this.simMode = simMode;
            this.vehicleService = vehicleService;
            this.vehicleFactoryService = vehicleFactoryService;
            this.inputmapService = inputmapService;
            this.environmentService = environmentService;
        }

        /// <summary>
        /// The setter replaces the whole list. Mirrors in a list set after initialization are not
        /// configured, because LoadConfiguration runs once per initialization.
        /// </summary>
        public List<RearviewDescriptor> Rearviews
        {
            get { return _rearviews; }
            set { _rearviews = value; }
        }

         public RearviewConfiguration RearviewsConfigurations
        {
            get { return _rearviewsConfigurations; }
            set { _rearviewsConfigurations = value; }
        }

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Raised by SwitchRightRearviews and SwitchLeftRearviews with the state passed in, after
        /// the materials have been updated.
        /// </summary>
        public event Action<bool> OnRightSwitched;
        public event Action<bool> OnLeftSwitched;

        /// <summary>
        /// If CheckInstance reports an earlier initialization, OnServiceFailed is raised with
        /// AlreadyInitialized and nothing else runs. In replay mode setup runs at once; otherwise
        /// it waits for the vehicle-ready callback, because pivot placement and renderer lookup use
        /// MainVehicle.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, (int)FailType.AlreadyInitialized, (int)SubErrors.Error, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            if (simMode.IsReplayMode())
            {
                InitiatizeOnVehicleReady();
                return;
            }

            vehicleService.SubscribeVehicleReady(InitiatizeOnVehicleReady);
        }

        /// <summary>
        /// The order matters. Pivots must exist before LoadConfiguration reads
        /// _initialRearviewsDescriptor, and LoadConfiguration fills _rearviewCameras before
        /// ConfigurateEnviro walks it.
        /// </summary>
        private void InitiatizeOnVehicleReady()
        {
            CreateRearviewPivots();
            LoadConfiguration();
            // Live mode reads the mirror renderers and selection highlights from the main vehicle;
            // replay mode finds the renderers in the scene and loads no highlights.
            if (!simMode.IsReplayMode())
            {
                LoadRearviewsObjects();
                LoadSelectionRearviews();
            }

            if (simMode.IsReplayMode())
            {
                LoadRearviewsObjectsReplay();
            }

            // If the environment service is not ready yet, the Enviro setup is deferred to its
            // ready event, so this service can report ready before the mirror cameras have their
            // Enviro components.
            if (environmentType.Equals(Services.EnvironmentService.EnvironmentInstaller.Settings.EnvironmentType.Unity))
            {
                if (environmentService.IsServiceReady)
                {
                    ConfigurateEnviro();
                }
                else
                {
                    environmentService.OnServiceReady += EnvironmentServiceOnServiceReady;
                }
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Unsubscribes before configuring so the Enviro components are added only once, even if
        /// the event fires again.
        /// </summary>
        private void EnvironmentServiceOnServiceReady(IService service)
        {
            environmentService.OnServiceReady -= EnvironmentServiceOnServiceReady;
            ConfigurateEnviro();
        }

        /// <summary>
        /// Configuration and material lists are dropped and the shared camera list is cleared. Each
        /// mirror's render texture is then released before the pivot root is destroyed.
        /// </summary>
        public void FinalizeInScene()
        {
            _rearviewsConfigurations = null;
            _selectionRearviewsDictionary.Clear();
            _selectionRearviewsDictionary = null;
            _rearviewsDescriptor = null;
            _leftMaterialRearview.Clear();
            _leftMaterialRearview = null;
            _rightMaterialRearview.Clear();
            _rightMaterialRearview = null;
            _rearviewCameras.Clear();

            if (_rearviewPivots != null)
            {
                // Detaching removes the pivots from the vehicle hierarchy at once, since
                // Object.Destroy only takes effect at the end of the frame.
                _rearviewPivots.transform.SetParent(null);
                RearviewDescriptor[] descriptors = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
                
                for ( var i = 0 ; i < descriptors.Length; i++)
                {
                    // Release frees the render texture's GPU memory, and clearing the field leaves
                    // the descriptor holding no released texture.
                    descriptors[i].targetRenderTexture.Release();
                    descriptors[i].targetRenderTexture = null;
                }

                Object.Destroy(_rearviewPivots);
            }
            _rearviewPivots = null;
        }

        /// <summary>
        /// When names repeat, the first renderer found is kept, because Dictionary.Add would throw
        /// on a repeated key.
        /// </summary>
        private void LoadSelectionRearviews()
        {
            foreach (var item in vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>()
                .selectionRearviews)
            {
                if (!_selectionRearviewsDictionary.ContainsKey(item.name))
                {
                    _selectionRearviewsDictionary.Add(item.name, item);
                }
            }
        }

        private void LoadRearviewsObjects()
        {
            _rearviewsDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRearviewsDescriptor>()
                .rearviewsObjects;
            LoadRearviews();
        }

        private void LoadRearviewsObjectsReplay()
        {
            // Replay mode uses the first SelectionRearviewsDescriptor found anywhere in the scene.
            _rearviewsDescriptor = Object.FindObjectOfType<SelectionRearviewsDescriptor>().rearviewsObjects;

            LoadRearviews();
        }

        /// <summary>
        /// The side comes from the renderer's name. A name containing Left counts as left even if
        /// it also contains Right, and names with neither are ignored. Null materials are logged
        /// and skipped, and only materials using the unlit shader are kept, so a renderer can add
        /// several materials or none.
        /// </summary>
        private void LoadRearviews()
        {
            foreach (var item in _rearviewsDescriptor)
            {
                if (item.name.Contains(leftCons))
                {
                    foreach (var material in item.sharedMaterials)
                    {
                        if (ObjectUtil.IsNull(material))
                        {
                            Debug.LogError("Hay materiales nulos en " + item.name);
                            continue;
                        }

                        if (material.shader.name == shaderUnlit)
                        {
                            _leftMaterialRearview.Add(material);
                        }
                    }
                }
                else if (item.name.Contains(rightCons))
                {
                    foreach (var material in item.sharedMaterials)
                    {
                        if (ObjectUtil.IsNull(material))
                        {
                            Debug.LogError("Hay materiales nulos en " + item.name);
                            continue;
                        }
                        else if (material.shader.name == shaderUnlit)
                        {
                            _rightMaterialRearview.Add(material);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In replay mode the mirrors already exist in the recorded scene, so the root of any
        /// RearviewDescriptor is taken and every descriptor below it is collected.
        /// </summary>
        private void CreateRearviewPivots()
        {
            if (simMode.IsReplayMode())
            {
                RearviewDescriptor rearview = Object.FindObjectOfType<RearviewDescriptor>();
                _initialRearviewsDescriptor = GameObjectUtils.FindRootParent(rearview.gameObject).GetComponentsInChildren<RearviewDescriptor>();
                return;
            }

            // Live mode instantiates the pivots from the vehicle factory. They are parented to the
            // handlebar, with local position and rotation reset, when the model has a
            // HandlebarDescriptor, and to the vehicle otherwise.
            _rearviewPivots = vehicleFactoryService.MotorVehicleFactory.InstantiateRearviewPivots();

            var handlebar = vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();

            if (handlebar == null)
            {
                vehicleService.MainVehicle.AddChild(_rearviewPivots.transform);
            }
            else
            {
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    handlebar.handlebar,
                    _rearviewPivots.transform
                );
            }

            this._initialRearviewsDescriptor = _rearviewPivots.GetComponentsInChildren<RearviewDescriptor>();
        }

        private void LoadConfiguration()
        {
            // The as cast leaves the field null if the asset is missing or of another type.
            _rearviewsConfigurations = Resources.Load<ScriptableObject>("RearviewsConfigurations") as RearviewConfiguration;
            // This only warns when more descriptors exist under the pivots than mirrors were
            // registered; nothing is changed.
            if (_initialRearviewsDescriptor.Length > _rearviews.Count)
            {
                Debug.LogWarning("RearviewService El numero de descriptores de retrovisores en el componenete Rearviews no se corresponde con los retrovisores añadidos a la lista");
            }

            // OrderBy is stable, so mirrors with equal IdOrder keep their registration order.
            // ToList creates a new list, so a list passed to the setter is no longer the one held.
            _rearviews = _rearviews.OrderBy(x => x.IdOrder).ToList();

            for (var i = 0; i < _rearviews.Count; i++)
            {
                SetConfigurationRearview(_rearviews[i]);
            }
        }

        /// <summary>
        /// The next-mirror button selects a mirror and disables the Camera input map until the
        /// popup closes, so the rearview axes move the mirror. CHECK_MIRRORS randomizes the primary
        /// mirrors, and CHECK_MIRRORS_COMPLETED logs the check result as TRUE or FALSE.
        /// </summary>
        public void Tick()
        {
            if (!IsServiceReady)
                return;

            if (inputService.GetButtonDown(InputButton.REARVIEW_LIST_NEXT))
            {
                OnNextCameraConf();
                inputmapService.SetMapEnabled("Camera", false);
            }

            if (inputService.GetButtonDown(InputButton.CHECK_MIRRORS))
            {
                RandomizeMirrorsRegulation();
            }

            if (inputService.GetButtonDown(InputButton.CHECK_MIRRORS_COMPLETED))
            {
                Debug.Log(CheckMirrorsRegulation().ToString().ToUpper());
            }

            if (currentRearview != null)
            {
                var rearviewCamera = currentRearview.RearviewCamera;
                var x = 0f;
                var y = 0f;

                y = inputService.GetAxis(InputAxis.REARVIEW_Y);
                x = inputService.GetAxis(InputAxis.REARVIEW_X);

                // Axis values go to the camera every frame, zeros included. Any non-zero input
                // restarts the popup timer, so the popup stays open while the mirror is being
                // adjusted.
                rearviewCamera.SetInput(x, y);
                if (x != 0f || y != 0f)
                {
                    _popupStartTime = Time.time;
                }
            }

            if (_checkForTimeout)
                CheckToHidePopup();
        }

        /// <summary>
        /// The index wraps around: with three mirrors it goes -1, 0, 1, 2, 0. The previous camera
        /// is deactivated and its highlight hidden before the new camera is activated.
        /// </summary>
        private void OnNextCameraConf()
        {
            if (_rearviews.Count == 0)
                return;

            currentRearviewIndex = (currentRearviewIndex + 1)%_rearviews.Count;

            // Quitamos la configuracion anterior
            if (ObjectUtil.IsNotNull(currentRearview))
                currentRearview.RearviewCamera.DeActivate();
            
            if (ObjectUtil.IsNotNull(currentSeletionRearview))
                currentSeletionRearview.gameObject.SetActive(false);

            // Aplicamos la nueva configuracion
            currentRearview = _rearviews[currentRearviewIndex];

            if (ObjectUtil.IsNotNull(currentRearview))
            {
                _popupStartTime = Time.time;
                _checkForTimeout = true;
                currentRearview.RearviewCamera.Activate(); 
                
                // When no highlight exists, TryGetValue sets currentSeletionRearview to null,
                // leaving CheckToHidePopup nothing to hide.
                if (_selectionRearviewsDictionary.TryGetValue("Selection_"+currentRearview.name, out currentSeletionRearview))
                {
                    currentSeletionRearview.gameObject.SetActive(true);
                }
            }

            // Preparamos el popUp
            var popUpData = ScriptableObject.CreateInstance<PopUpData>();
            // The popup shows the mirror's DescriptionKey, does not close by itself and does not
            // hide the screen; CheckToHidePopup closes it.
            popUpData.message = currentRearview.DescriptionKey;
            popUpData.autoClose = false;
            popUpData.hideScreenOnShow = false;

            _guiService.ShowPopup(popUpData, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }

        /// <summary>
        /// With the default 5 second timeout and the last input at Time.time 10, the popup closes
        /// on the first frame at or after 15. The Camera map is then restored and the selection
        /// cleared, but currentRearviewIndex is kept, so the next press moves on from the last
        /// mirror.
        /// </summary>
        private void CheckToHidePopup()
        {
            if (Time.time - _popupStartTime >= rearviewConfigurationPopupTimeout)
            {
                _guiService.CloseLastPopup();
                inputmapService.SetMapEnabled("Camera", true);
                currentRearview = null;
                _checkForTimeout = false;
                if (ObjectUtil.IsNotNull(currentSeletionRearview))
                {
                    currentSeletionRearview.gameObject.SetActive(false);
                    currentSeletionRearview = null;
                }
            }
        }

        public void Dispose()
        {
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        /// <summary>
        /// Any exception from the add is reported through OnServiceFailed as NotInitialized and
        /// logged, not rethrown. Mirrors added after initialization are not configured.
        /// </summary>
        public void AddRearview(RearviewDescriptor rearviewDescriptor)
        {
            try
            {
                _rearviews.Add(rearviewDescriptor);
            }
            catch (Exception exception)
            {
                OnServiceFailed?.Invoke(this, (int)FailType.NotInitialized, (int)SubErrors.Failed, "Add RearviewCamera to list failed");
                Debug.LogError("RearviewService Add RearviewCamera to list failed");
            }
        }

        /// <summary>
        /// Registers the mirror's child camera, then takes the first configuration set whose
        /// ConfigurationId equals the mirror's IdConfig. The mirror is filed as primary for HIGH or
        /// MID_HIGH priority and as secondary otherwise.
        /// </summary>
        private void SetConfigurationRearview(RearviewDescriptor rearviewDescriptor)
        {
            int i;
            RearviewConfiguration.Sets configurations = null;
            Camera camera = rearviewDescriptor.GetComponentInChildren<Camera>();

            _rearviewCameras.Add(camera);

            for (i = 0; i < _rearviewsConfigurations.SetsRearviews.Count; i++)
            {
                if (rearviewDescriptor.IdConfig ==
                    _rearviewsConfigurations.SetsRearviews[i].ConfigurationId)
                {
                    configurations = RearviewsConfigurations.SetsRearviews[i];

                    if (RearviewsConfigurations.SetsRearviews[i].RenderPriority == FrameRateService.Priority.HIGH ||
                        RearviewsConfigurations.SetsRearviews[i].RenderPriority == FrameRateService.Priority.MID_HIGH)
                    {
                        _primaryRearviews.Add(rearviewDescriptor);
                    }
                    else
                    {
                        _secondaryRearviews.Add(rearviewDescriptor);
                    }

                    break;
                }
            }

            // With no matching set, configurations stays null and the first assignment throws. The
            // catch then reports the failure, and the camera stays in _rearviewCameras with its
            // existing settings.
            try
            {
                camera.cullingMask = configurations.CullingMask;
                camera.layerCullDistances = configurations.CullDistances.cullDistances;
                camera.fieldOfView = configurations.Fov;
                camera.nearClipPlane = configurations.Near;
                camera.farClipPlane = configurations.Far;
                if (rearviewDescriptor.IsCullingRearview)
                {
                    // Culling mirrors get a CullingCamera with seven fixed culling distances in
                    // Fixed override mode.
                    Core.CullingSystem.CullingCamera _cullingCamera = camera.gameObject.AddComponent<Core.CullingSystem.CullingCamera>();
                    _cullingCamera.cullingDistances = new float[7] { 15.0f, 30.0f, 50.0f, 100.0f, 150.0f, 200.0f, 300.0f };
                    _cullingCamera.overrideMode = Core.CullingSystem.CullingCamera.OverrideDistance.Fixed;
                }
            }
            catch (Exception exception)
            {
                OnServiceFailed?.Invoke(this, (int)FailType.NotInitialized, (int)SubErrors.Error, "Set configuration RearviewCamera failed. Configuration is null");
                Debug.LogWarning("RearviewService Set configuration RearviewCamera failed. Configuration is null");
            }
        }

        /// <summary>
        /// Only the LW and HD Enviro versions are handled; any other version leaves the mirror
        /// cameras unchanged.
        /// </summary>
        private void ConfigurateEnviro()
        {
            switch (EnviroSkyMgr.instance.currentEnviroSkyVersion)
            {
                case EnviroSkyMgr.EnviroSkyVersion.LW:
                    ConfigurateLiteEnviro();
                    break;
                case EnviroSkyMgr.EnviroSkyVersion.HD:
                    ConfigurateHighEnviro();
                    break;
            }
        }

        /// <summary>
        /// Adds a lite additional-camera component with weather effects off to each mirror camera
        /// and disables its post-processing. When the lite sky rendering component is present, it
        /// is enabled with simple fog.
        /// </summary>
        private static void ConfigurateLiteEnviro()
        {
            foreach (Camera rearviewCamera in _rearviewCameras)
            {
                rearviewCamera.gameObject.AddComponent<EnviroLiteAdditionalCamera>().addWeatherEffects = false;
                EnviroSkyRenderingLW renderingLW = rearviewCamera.GetComponent<EnviroSkyRenderingLW>();
                rearviewCamera.GetComponent<EnviroPostProcessing>().enabled = false;
                if (renderingLW)
                {
                    renderingLW.enabled = true;
                    renderingLW.simpleFog = true;
                }
            }
        }

        /// <summary>
        /// In the HD variant, each camera uses its own rendering settings, with volume clouds,
        /// volume lighting and distance blur off and fog on.
        /// </summary>
        private static void ConfigurateHighEnviro()
        {
            foreach (Camera rearviewCamera in _rearviewCameras)
            {
                rearviewCamera.gameObject.AddComponent<EnviroAdditionalCamera>().addWeatherEffects = false;
                EnviroSkyRendering rendering = rearviewCamera.GetComponent<EnviroSkyRendering>();
                rearviewCamera.GetComponent<EnviroPostProcessing>().enabled = false;
                if (rendering)
                {
                    rendering.enabled = true;
                    rendering.useGlobalRenderingSettings = false;
                    rendering.customRenderingSettings.useVolumeClouds = false;
                    rendering.customRenderingSettings.useVolumeLighting = false;
                    rendering.customRenderingSettings.useDistanceBlur = false;
                    rendering.customRenderingSettings.useFog = true;
                }
            }
        }

        public RearviewConfiguration GetConfigurations()
        {
            return RearviewsConfigurations;
        }

        /// <summary>
        /// True sets _State to 0 and false sets it to 1 on every collected left material. These are
        /// shared materials, so every renderer that uses them changes too.
        /// </summary>
        public void SwitchLeftRearviews(bool state)
        {
            foreach (var item in _leftMaterialRearview)
            {
                item.SetFloat("_State", state ? 0 : 1);
            }
            if (ObjectUtil.IsNotNull(OnLeftSwitched))
            {
                OnLeftSwitched(state);
            }
        }

        /// <summary>
        /// Same as SwitchLeftRearviews, for the right-side materials, and raises OnRightSwitched.
        /// </summary>
        public void SwitchRightRearviews(bool state)
        {
            foreach (var item in _rightMaterialRearview)
            {

                item.SetFloat("_State", state?0:1);
            }

            if (ObjectUtil.IsNotNull(OnRightSwitched))
            {
                OnRightSwitched(state);
            }
        }

        /// <summary>
        /// Returns the shared static list, which FinalizeInScene clears.
        /// </summary>
        public List<Camera> GetRearviewCameras()
        {
            return _rearviewCameras;
        }

        /// <summary>
        /// Only primary mirrors are checked. The first one outside the accepted range returns
        /// false, and with no primary mirrors the result is true.
        /// </summary>
        public bool CheckMirrorsRegulation()
        {
            for (var i = 0; i < _primaryRearviews.Count; i++)
            {
                if (!_primaryRearviews[i].RearviewCamera.CheckSingleMirror(_correctAnglesMinValue, _correctAnglesMaxValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each primary mirror receives both the accepted range and the wider cap range; secondary
        /// mirrors are left untouched.
        /// </summary>
        public void RandomizeMirrorsRegulation()
        {
            for (var i = 0; i < _primaryRearviews.Count; i++)
            {
                _primaryRearviews[i].RearviewCamera.RandomizeSingleMirror( _correctAnglesMinValue, _correctAnglesMaxValue, _randomCapAnglesMinValue, _randomCapAnglesMaxValue);
            }
        }
    }
}
