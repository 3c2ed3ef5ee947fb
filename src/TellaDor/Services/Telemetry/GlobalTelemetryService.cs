/*
 * Acts as a process-wide front for whichever scene telemetry service is currently subscribed:
 * reads go to that service when one is present and return 0 when none is. GlobalInitialization
 * hooks the optional replay pause and play signals, which set a paused flag and raise the graph
 * events. SubscribeTelemetryService stores the scene service, looks up the vehicle's HUD data from
 * the exercise parameters and raises the ready event. UnsubscribeTelemetryService clears the
 * service and raises the no-ready event.
 */
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Global access to the telemetry of the scene: the scene telemetry service subscribes itself while
    /// its scene runs, and the values are read through it, with the HUD data of the exercise's vehicle. On the instructor post, the replay's pause and
    /// play signals pause and resume the telemetry graphs.
    /// </summary>
    public class GlobalTelemetryService : IGlobalTelemetryService
    {
        /// <summary>
        /// These signals are optional injections and stay null where none are bound;
        /// GlobalInitialization then skips listening, so the paused flag stays false.
        /// </summary>
        [InjectOptional] private PauseReplaySignal pauseReplaySignal;
        [InjectOptional] private PlayReplaySignal playReplaySignal;
        [Inject] private IContextService contextService;
        [Inject] private IVehicleDatabaseService vehicleDatabaseService;

        private readonly string logTag = typeof(GlobalTelemetryService).Name;
        private ITelemetryService sceneTelemetryService;
        private bool paused;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action OnSceneTelemetryServiceReady;
        public event Action OnSceneTelemetryServiceNoReady;
        public event Action OnPauseGraph;
        public event Action OnPlayGraph;

        public HUDVehicleData VehicleInfo { get; private set; }

        public void GlobalInitialization()
        {
            if (pauseReplaySignal != null)
            {
                pauseReplaySignal.Listen(PauseGraph);
            }
            if (playReplaySignal != null)
            {
                playReplaySignal.Listen(PlayGraph);
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void PauseGraph()
        {
            paused = true;
            OnPauseGraph?.Invoke();
        }

        private void PlayGraph()
        {
            paused = false;
            OnPlayGraph?.Invoke();
        }

        public float GetValue(TelemetryId id)
        {
            // With no scene service this returns 0, while the scene services shown use -1 for a
            // missing value, so callers see a different sentinel depending on whether a service is
            // subscribed.
            return AmSubscribedToService() ? sceneTelemetryService.GetValue(id) : 0f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (!AmSubscribedToService())
            {
                value = 0f;
                return false;
            }
            return sceneTelemetryService.TryGetValue(id, out value);
        }

        public bool AmSubscribedToService()
        {
            return sceneTelemetryService != null;
        }

        public void SubscribeTelemetryService(ITelemetryService telemetryService)
        {
            sceneTelemetryService = telemetryService;
            string menuKey;
            // VEHICLE_TYPE must be present and must map to a database entry; otherwise VehicleInfo
            // becomes null, so any consumer has to handle a missing HUD.
            VehicleInfo = contextService.OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out menuKey) && ObjectUtil.IsNotNull(vehicleDatabaseService.GetByMenuKey(menuKey))
                ? vehicleDatabaseService.GetByMenuKey(menuKey).HudData : null;
            Debug.Log($"{logTag} Scene telemetry service subscribed");
            OnSceneTelemetryServiceReady?.Invoke();
        }

        public void UnsubscribeTelemetryService()
        {
            // Only one scene service is held: a second subscribe replaces the first, and
            // unsubscribe clears whichever service is stored, regardless of which one calls it.
            sceneTelemetryService = null;
            Debug.Log($"{logTag} Scene telemetry service unsubscribed");
            OnSceneTelemetryServiceNoReady?.Invoke();
        }

        public bool TelemetryPaused()
        {
            return paused;
        }
    }
}
