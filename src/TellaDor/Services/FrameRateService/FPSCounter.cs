/*
 * Measures the frame rate over half-second windows. When an input action toggles it on, it draws
 * the current, lowest, highest and running-average values in an IMGUI box. Initialize must be
 * called with the input service; it subscribes the toggle handler at once or when that service
 * reports ready, and it starts the first measuring window. Update counts frames and closes a
 * window once real time passes its end, and OnGUI only reads the fields that result.
 */
using UnityEngine;

namespace TellaDor.Services.FrameRateService
{
    public class FPSCounter : MonoBehaviour
    {
        private IInputService _inputService;
        /// <summary>
        /// Input action id that is passed to the input service for the toggle button.
        /// </summary>
        private const int actionFPSCounter = 458;

        /// <summary>
        /// Public, so it can be preset; each press of the action flips it.
        /// </summary>
        public bool _enabled = false;

        public int CurrentFps { get; private set; }
        const float FpsMeasurePeriod = 0.5f;
        private int _fpsAccumulator = 0;
        private float _fpsNextPeriod = 0;
        private float _maxFps;
        /// <summary>
        /// Starts at 100, and a window's reading replaces it only when lower.
        /// </summary>
        private float _minFps = 100;
        private float _averageFps;
        private int _timesCalculate;
        private int _totalFps;

        public void Initialize(IInputService inputService)
        {
            _inputService = inputService;
            if (_inputService.IsServiceReady)
            {
                _inputService.SubscribeButtonPressed(FPSCounterEnabled, actionFPSCounter);
            }
            else
            {
                SubscribeToButton();
            }
            // Uses realtimeSinceStartup, so time scaling or a paused timeScale does not stretch
            // the window.
            _fpsNextPeriod = Time.realtimeSinceStartup + FpsMeasurePeriod;
        }

        private void SubscribeToButton()
        {
            _inputService.OnServiceReady += InputServiceOnServiceReady;
        }

        private void InputServiceOnServiceReady(IService service)
        {
            _inputService.SubscribeButtonPressed(FPSCounterEnabled, actionFPSCounter);
        }

        private void FPSCounterEnabled(InputEventData obj)
        {
            _enabled = !_enabled;
        }

        /// <summary>
        /// Removes both the button handler and the ready handler. Removing the ready handler when
        /// it was never added has no effect on a standard event.
        /// </summary>
        private void OnDestroy()
        {
            if (_inputService != null)
            {
                _inputService.UnsubscribeButtonPressed(FPSCounterEnabled, actionFPSCounter);
                _inputService.OnServiceReady -= InputServiceOnServiceReady;
            }
        }

        private void Update()
        {
            _fpsAccumulator++;
            if (Time.realtimeSinceStartup > _fpsNextPeriod)
            {
                // The frames counted in the window are divided by its length: 30 frames in 0.5 s
                // gives 60.
                CurrentFps = (int)(_fpsAccumulator / FpsMeasurePeriod);
                _fpsAccumulator = 0;
                // Advances from the previous end rather than from the current time, which keeps
                // the windows on a fixed half-second grid.
                _fpsNextPeriod += FpsMeasurePeriod;
                if (CurrentFps < _minFps)
                {
                    _minFps = CurrentFps;
                }
                if (CurrentFps > _maxFps)
                {
                    _maxFps = CurrentFps;
                }

                _timesCalculate++;
                _totalFps += CurrentFps;
                // The mean of all window readings since start: readings of 60 and 50 give 110 / 2
                // = 55.
                _averageFps = (float)_totalFps / _timesCalculate;
            }
        }

        private void OnGUI()
        {
            if (!_enabled)
            {
                return;
            }

            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.Label(CurrentFps + " FPS");
            GUILayout.Label(_minFps + " Min");
            GUILayout.Label(_maxFps + " Max");
            GUILayout.Label(_averageFps + " Average");
            GUILayout.EndVertical();
        }
    }
}
