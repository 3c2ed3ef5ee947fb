/*
 * Renders registered rearview and other secondary cameras by hand, at intervals chosen from the
 * measured frame rate. SubscribeCamera disables a camera and files it under one of four
 * priorities. A coroutine for each priority calls Render on its list, then waits for that
 * priority's interval. Each frame, Update reads CurrentFps from the FPSCounter and picks the four
 * intervals from FrameRateSetting. It also lets the two lower-priority loops stop while the main
 * vehicle is faster than a set speed, and restarts them when it slows. Environment changes and
 * cargo load changes trigger a delayed one-off render of every camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cygnus;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.VR;
using UnityEngine;
using VehicleDynamics;
using ioc.Core;
using Zenject;

namespace TellaDor.Services.FrameRateService
{
    public class FrameRateService : MonoService, IFrameRateService, ISceneService
    {
        /// <summary>
        /// Delay in seconds before ForceUpdateRearviews renders all cameras after a change.
        /// </summary>
        public float WaitingTimeToRefresh { get; set; } = 1.5f;
        /// <summary>
        /// Reads the FPSCounter directly, so FpsCounter must be assigned before Update gets past
        /// its initialization check.
        /// </summary>
        public int CurrentFps
        {
            get { return FpsCounter.CurrentFps; }
        }

        [Inject] private IAWSCameraService cameraService;
        [Inject] private IGlobalVRService globalVrService;
        [Inject] private IEnvironmentService _environmentService;
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IInputService _inputService;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public FrameRateSetting FrameRateSetting;
        public FPSCounter FpsCounter;

        public FrameRateSetting RateSetting => FrameRateSetting;

        private ICargo cargo;
        /// <summary>
        /// Set once the vehicle service is ready. Update does nothing until then, because it needs
        /// _vehicleRigidbody.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Wait times in seconds for each priority loop; Update rewrites them every frame from the
        /// frame-rate band.
        /// </summary>
        private float _highUpdateInterval;
        private float _midHighUpdateInterval;
        private float _midLowUpdateInterval;
        private float _lowUpdateInterval;
        /// <summary>
        /// Loop condition for all four coroutines. Clearing it ends each loop after its current
        /// wait.
        /// </summary>
        private bool _systemEnabled = true;

        private List<Camera> _lowFrameRate = new List<Camera>();
        private List<Camera> _midLowFrameRate = new List<Camera>();
        private List<Camera> _midHighFrameRate = new List<Camera>();
        private List<Camera> _highFrameRate = new List<Camera>();
        private IVehicleRigidbody _vehicleRigidbody;
        /// <summary>
        /// True while the vehicle is at or below SpeedToRenderSecondaryRearviews; the mid-low and
        /// low loops keep running only while it holds.
        /// </summary>
        private bool _updateSecondarySettings;
        /// <summary>
        /// The state the secondary loops were last started for. StartSecondaryCoroutines sets it,
        /// and a secondary loop sets it false when it exits, which lets Update tell when the loops
        /// need restarting.
        /// </summary>
        private bool _currentUpdateSecondarySettings;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A true result from CheckInstance makes the service report a WrongServiceInstance
            // failure and return without becoming ready.
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, IServiceFailedCode.WrongServiceInstance, IServiceFailedSeverity.Error,
                    "Service " + ServiceName + " has been instanced twice");
                return;
            }

            // Each dependency is handled now or on its ready event, so initialization works
            // whichever service starts first.
            if (_environmentService.IsServiceReady)
            {
                SubscribeToChangeEnvironment();
            }
            else
            {
                _environmentService.OnServiceReady += EnvironmentServiceOnServiceReady;
            }

            if (_vehicleService.IsServiceReady)
            {
                VehicleServiceReady();
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            // Subscribes the FPS toggle button; the counter measures in its own Update.
            FpsCounter.Initialize(_inputService);
            StartAllCoroutines();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        /// <summary>
        /// Coroutines stop before the lists are cleared and set to null, so no loop iterates them
        /// afterwards.
        /// </summary>
        public void FinalizeInScene()
        {
            StopAllCoroutines();
            _lowFrameRate.Clear();
            _lowFrameRate = null;
            _midLowFrameRate.Clear();
            _midLowFrameRate = null;
            _midHighFrameRate.Clear();
            _midHighFrameRate = null;
            _highFrameRate.Clear();
            _highFrameRate = null;

            StopAllCoroutines();
            _environmentService.OnEnvConfiguration -= EnvironmentServiceOnEnvConfiguration;
            if (cargo != null)
            {
                cargo.OnLoadChanged -= CargoOnOnLoadChanged;
            }
        }
        private void EnvironmentServiceOnServiceReady(IService service)
        {
            // Unsubscribes first, so the handler runs only once even if the event fires again.
            _environmentService.OnServiceReady -= EnvironmentServiceOnServiceReady;
            SubscribeToChangeEnvironment();
        }

        private void SubscribeToChangeEnvironment()
        {
            _environmentService.OnEnvConfiguration += EnvironmentServiceOnEnvConfiguration;
            // Also forces one render of every camera after WaitingTimeToRefresh.
            StartCoroutine(ForceUpdateRearviews());
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            VehicleServiceReady();
        }

        private void VehicleServiceReady()
        {
            // Set before the cargo lookup, so Update runs even when the vehicle has no ICargo.
            _initialized = true;
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            cargo = _vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            if (cargo == null)
            {
                return;
            }

            cargo.OnLoadChanged += CargoOnOnLoadChanged;
        }

        private void EnvironmentServiceOnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            StartCoroutine(ForceUpdateRearviews());
        }

        private void CargoOnOnLoadChanged()
        {
            StartCoroutine(ForceUpdateRearviews());
        }
        /// <summary>
        /// Renders all four lists once after the delay, whatever the speed or interval, so the
        /// lower-priority views show the change even while their loops are stopped. Cameras added
        /// during the wait are included, because the lists are read after it.
        /// </summary>
        private IEnumerator ForceUpdateRearviews()
        {
            yield return new WaitForSeconds(WaitingTimeToRefresh);
            foreach (var camera in _highFrameRate)
            {
                camera.Render();
            }
            foreach (var camera in _midHighFrameRate)
            {
                camera.Render();
            }
            foreach (var camera in _midLowFrameRate)
            {
                camera.Render();
            }
            foreach (var camera in _lowFrameRate)
            {
                camera.Render();
            }
        }

        private void StartAllCoroutines()
        {
            StartCoroutine(HighUpdateCameras());
            StartCoroutine(MidHighUpdateCameras());
            StartSecondaryCoroutines();
        }

        /// <summary>
        /// Disabling the camera stops Unity from rendering it every frame; from then on it draws
        /// only when a loop or ForceUpdateRearviews calls Render. An unknown priority throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SubscribeCamera(Camera camera, Priority renderPriority, Renderer rearviewRenderer)
        {
            camera.enabled = false;
            switch (renderPriority)
            {
                case Priority.LOW:
                    _lowFrameRate.Add(camera);
                    break;
                case Priority.MID_LOW:
                    _midLowFrameRate.Add(camera);
                    break;
                case Priority.MID_HIGH:
                    _midHighFrameRate.Add(camera);
                    break;
                case Priority.HIGH:
                    _highFrameRate.Add(camera);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(renderPriority), renderPriority, null);
            }
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            // For example, with a threshold of 5, the secondary loops may run at 3 km/h; at 20
            // km/h they end at their next check.
            _updateSecondarySettings = _vehicleRigidbody.SpeedInKilometersPerHour() <= RateSetting.SpeedToRenderSecondaryRearviews;
            // Restarts only on the change back to slow speed. Once the loops have exited, the
            // last-started state is false, so true differs from false and the loops start again.
            // While they still run, both values are true and nothing is started twice.
            if (_updateSecondarySettings && _updateSecondarySettings != _currentUpdateSecondarySettings)
            {
                StartSecondaryCoroutines();
            }

            // The bands use strict >. With the defaults 45/35/30, at 50 fps every loop uses
            // HighUpdateInterval. At 40 fps the mid-low and low loops switch to
            // MidHighUpdateInterval. At 32 fps mid-high uses MidHighUpdateInterval and the two
            // lower loops use MidLowUpdateInterval. At 30 fps or below, each priority uses its own
            // interval. The high loop uses HighUpdateInterval in every band.
            if (CurrentFps > RateSetting.HighFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.HighUpdateInterval;
                _midLowUpdateInterval = RateSetting.HighUpdateInterval;
                _lowUpdateInterval = RateSetting.HighUpdateInterval;
            }
            else if (CurrentFps > RateSetting.MidHighFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.HighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidHighUpdateInterval;
                _lowUpdateInterval = RateSetting.MidHighUpdateInterval;
            }
            else if (CurrentFps > RateSetting.MidLowFrameRate)
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.MidHighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidLowUpdateInterval;
                _lowUpdateInterval = RateSetting.MidLowUpdateInterval;
            }
            else 
            {
                _highUpdateInterval = RateSetting.HighUpdateInterval;
                _midHighUpdateInterval = RateSetting.MidHighUpdateInterval;
                _midLowUpdateInterval = RateSetting.MidLowUpdateInterval;
                _lowUpdateInterval = RateSetting.LowUpdateInterval;
            }
        }

        /// <summary>
        /// Records the state before starting, so Update does not start the loops again on the next
        /// frame. When this runs before the first Update, _updateSecondarySettings is still false,
        /// so any loop started here exits at once, and Update restarts it on the first slow frame.
        /// </summary>
        private void StartSecondaryCoroutines()
        {
            _currentUpdateSecondarySettings = _updateSecondarySettings;
            if (_midLowFrameRate.Count != 0)
            {
                StartCoroutine(MidLowUpdateCameras());
            }
            if (_lowFrameRate.Count != 0)
            {
                StartCoroutine(LowUpdateCameras());
            }
        }

        /// <summary>
        /// Renders before the first wait, so high-priority cameras draw as soon as the loop starts.
        /// The list is read again on each pass, so cameras subscribed later join without a restart.
        /// </summary>
        private IEnumerator HighUpdateCameras()
        {
            while (_systemEnabled)
            {
                foreach (var camera in _highFrameRate)
                {
                    camera.Render();
                }
                yield return new WaitForSeconds(_highUpdateInterval);
            }
        }
        private IEnumerator MidHighUpdateCameras()
        {
            while (_systemEnabled)
            {
                foreach (var camera in _midHighFrameRate)
                {
                    camera.Render();
                }
                yield return new WaitForSeconds(_midHighUpdateInterval);
            }
        }

        /// <summary>
        /// Exits at the first check after the vehicle passes the speed limit or the system is
        /// disabled. It then clears the last-started state, so Update can restart it when the
        /// vehicle slows.
        /// </summary>
        private IEnumerator MidLowUpdateCameras()
        {
            while (_systemEnabled && _updateSecondarySettings)
            {
                foreach (var camera in _midLowFrameRate)
                {
                    camera.Render();
                }
                yield return new WaitForSeconds(_midLowUpdateInterval);
            }

            _currentUpdateSecondarySettings = false;
        }
        /// <summary>
        /// Follows the same exit rule as MidLowUpdateCameras; whichever of the two exits sets the
        /// shared state false.
        /// </summary>
        private IEnumerator LowUpdateCameras()
        {
            while (_systemEnabled && _updateSecondarySettings)
            {
                foreach (var camera in _lowFrameRate)
                {
                    camera.Render();
                }
                yield return new WaitForSeconds(_lowUpdateInterval);
            }

            _currentUpdateSecondarySettings = false;
        }

        /// <summary>
        /// Disabling only clears the loop flag, so running loops end after their current wait
        /// rather than at once.
        /// </summary>
        public void EnableCameras(bool enable)
        {
            _systemEnabled = enable;
            if (_systemEnabled)
            {
                StartAllCoroutines();
            }
        }

        private void OnEnable()
        {
            _systemEnabled = true;
            StartAllCoroutines();
        }

        /// <summary>
        /// Stops the loops at once, unlike EnableCameras(false).
        /// </summary>
        private void OnDisable()
        {
            _systemEnabled = false;
            StopAllCoroutines();
        }
    }
}
