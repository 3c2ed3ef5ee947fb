/*
 * Loads the screens layout for the current mode (VR or not) from Resources and activates each
 * display it names. It creates one HUD camera and one game camera per distinct display, as
 * children of this object, which persists across scene loads. Later calls look up a position's
 * screen in that layout to set a camera's target display, a canvas's HUD camera or a camera's
 * viewport. Those lookups throw if GlobalInitialization has not loaded a layout yet, or if the
 * position is not in the layout.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Sets up the simulator's screens from the product's screens configuration (a ScreensConfiguration
    /// in Resources): it activates their displays and keeps a HUD and a game camera for each display, and
    /// places cameras and canvases on the screen of a position.
    /// </summary>
    public class GlobalCameraService : MonoBehaviour, IGlobalCameraService
    {
        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(GlobalCameraService).Name;
        private readonly Dictionary<int, Camera> hudCameras = new Dictionary<int, Camera>();
        private readonly Dictionary<int, Camera> gameCameras = new Dictionary<int, Camera>();
        private List<ScreenConfiguration> screens = new List<ScreenConfiguration>();

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            var configurationName = XRSettings.enabled
                ? configuration.ProductModel.ScreenConfigurationsVR
                : configuration.ProductModel.ScreenConfigurations;
            var screensConfiguration = Resources.Load<ScreensConfiguration>(configurationName);
            // When the layout is missing, failure is reported and no display or camera is created,
            // so GetCamera later returns null.
            if (screensConfiguration == null)
            {
                IsServiceReady = false;
                OnServiceFailed?.Invoke(this, ExceptionReason.InitializationErrorLocalized, 1,
                    string.Format("Screens configuration [{0}] not found", configurationName));
                return;
            }

            screens = screensConfiguration.screens;
            // Kept across scene loads, since the cameras created below are children of this
            // object.
            DontDestroyOnLoad(gameObject);
            foreach (var displayIndex in screens.Select(s => s.displayIndex).Distinct())
            {
                // Display indices beyond the connected displays are not activated, but their
                // cameras are still created and target that index.
                if (displayIndex < Display.displays.Length)
                {
                    Display.displays[displayIndex].Activate();
                }
                hudCameras[displayIndex] = CreateCamera(displayIndex, MDCameraType.HUD);
                gameCameras[displayIndex] = CreateCamera(displayIndex, MDCameraType.Game);
            }
            Debug.Log($"{logTag} Screens configuration {configurationName}: {screens.Count} screens on {hudCameras.Count} displays");

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private Camera CreateCamera(int displayIndex, MDCameraType type)
        {
            var cameraObject = new GameObject(string.Format("{0}Camera_{1}", type, displayIndex));
            cameraObject.transform.SetParent(transform, false);
            var camera = cameraObject.AddComponent<Camera>();
            camera.targetDisplay = displayIndex;
            return camera;
        }

        public Camera GetCamera(int index, MDCameraType type)
        {
            Camera camera;
            var cameras = type == MDCameraType.HUD ? hudCameras : gameCameras;
            // Null for a display index that has no camera.
            return cameras.TryGetValue(index, out camera) ? camera : null;
        }

        public void SetDisplay(Camera camera, ScreenConfiguration.ScreenPosition position)
        {
            camera.targetDisplay = GetScreen(position).displayIndex;
        }

        // A canvas is shown on the display of its position through that display's HUD camera.
        public void SetDisplay(Canvas canvas, ScreenConfiguration.ScreenPosition position)
        {
            canvas.worldCamera = GetCamera(GetScreen(position).displayIndex, MDCameraType.HUD);
        }

        /// <summary>
        /// The camera fills the display of its position; with a global viewport, the screens share one
        /// display side by side, in the order of the configuration, and the camera gets the part of its position.
        /// </summary>
        public void SetViewportRect(Camera camera, ScreenConfiguration.ScreenPosition position, bool isGlobalViewport = false)
        {
            if (!isGlobalViewport)
            {
                camera.rect = new Rect(0f, 0f, 1f, 1f);
                return;
            }

            // Widths add up across all screens while the height is that of the tallest screen, so
            // the screens sit in one row. Example: widths 1920, 1920 and 1280 with heights 1080,
            // 1080 and 720 give a full width of 5120. The third screen then gets x = 3840/5120 =
            // 0.75, width 0.25 and height 720/1080 ≈ 0.667.
            var allPositions = screens.Select(s => s.screenPosition).ToList();
            var fullWidth = FullWidth(allPositions);
            var fullHeight = FullHeight(allPositions);
            // Sums the widths of the screens listed before the first screen with this position.
            var x = screens.TakeWhile(s => s.screenPosition != position).Sum(s => s.resolution.x);
            camera.rect = new Rect(x / fullWidth, 0f, Width(position) / fullWidth, Height(position) / fullHeight);
        }

        public float Width(ScreenConfiguration.ScreenPosition position)
        {
            return GetScreen(position).resolution.x;
        }

        public float Height(ScreenConfiguration.ScreenPosition position)
        {
            return GetScreen(position).resolution.y;
        }

        public float FullWidth(List<ScreenConfiguration.ScreenPosition> positions)
        {
            return positions.Sum(p => Width(p));
        }

        public float FullHeight(List<ScreenConfiguration.ScreenPosition> positions)
        {
            // An empty list makes Max throw.
            return positions.Max(p => Height(p));
        }

        public bool IsMultiDisplay()
        {
            // True only when the layout spans more than one distinct display; several screens on
            // one display count as one.
            return hudCameras.Count > 1;
        }

        public int NumLogicScreens()
        {
            // Counts every screen in the layout, including screens that share a display.
            return screens.Count;
        }

        private ScreenConfiguration GetScreen(ScreenConfiguration.ScreenPosition position)
        {
            return screens.First(s => s.screenPosition == position);
        }
    }
}
