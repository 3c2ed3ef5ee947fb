/*
 * Keeps the minimap's camera and the HUD minimap panel in step, and initializes vehicle relocation
 * from the minimap in each scene. InitializeInScene checks that the serialized minimap, its camera
 * and the relocation component all exist; otherwise it reports a camera error and the service
 * stays not ready. The HUD later hands its descriptor through SetMinimapConfig, after which
 * EnableMiniMap toggles the camera and the panel's root together.
 */
using minimap;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The minimap of the instructor post: its logic side (the camera that renders it) and the relocation of the user
    /// vehicle from it (MinimapUserVehicleRelocation, which it initializes in the scene). The HUD's minimap panel hands
    /// its descriptor (HDES_IG_MinimapPanel): enabling or disabling the minimap shows or hides that panel with the
    /// minimap's camera.
    /// </summary>
    public class MiniMapService : MonoBehaviour, IMiniMapService
    {
        [SerializeField] private LogicMinimap miniMap;
        [SerializeField] private MinimapUserVehicleRelocation minimapUserVehicleRelocation;

        [Inject] private ITrafficService trafficService;
        [Inject] private IVehicleSpawnerService vehicleSpawnerService;
        [Inject] private IGUIService guiService;

        private readonly string logTag = typeof(MiniMapService).Name;
        private HDES_IG_MinimapPanel minimapPanel;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public LogicMinimap MiniMap { get { return miniMap; } }
        public MinimapUserVehicleRelocation MinimapUserVehicleRelocation { get { return minimapUserVehicleRelocation; } }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // If any of the three is missing, the whole service fails with the camera group code
            // and the relocation component is never initialized.
            if (ObjectUtil.IsNull(miniMap) || ObjectUtil.IsNull(miniMap.MinimapCamera) || ObjectUtil.IsNull(minimapUserVehicleRelocation))
            {
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_LC_NOT_FOUND, "The minimap has no camera or no user vehicle relocation");
                }
                return;
            }

            minimapUserVehicleRelocation.Initialize(this, trafficService, vehicleSpawnerService, guiService);
            Debug.Log(logTag + " Minimap ready");

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            // Dropping the panel reference means that, until the next SetMinimapConfig,
            // EnableMiniMap switches only the camera.
            minimapPanel = null;
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void EnableMiniMap(bool enabled)
        {
            miniMap.MinimapCamera.enabled = enabled;
            if (ObjectUtil.IsNotNull(minimapPanel) && ObjectUtil.IsNotNull(minimapPanel.RootPanel))
            {
                minimapPanel.RootPanel.SetActive(enabled);
            }
        }

        public void SetMinimapConfig(IHComponentDescriptor descriptor)
        {
            minimapPanel = descriptor as HDES_IG_MinimapPanel;
            if (ObjectUtil.IsNull(minimapPanel))
            {
                Debug.LogError(logTag + " The minimap's descriptor is not a minimap panel");
                return;
            }
            // Applies the camera's current state to the newly given panel, so a panel received
            // while the minimap is off starts hidden.
            EnableMiniMap(miniMap.MinimapCamera.enabled);
        }
    }
}
