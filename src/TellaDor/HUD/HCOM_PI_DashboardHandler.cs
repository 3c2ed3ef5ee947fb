/*
 * Base for telemetry-fed dashboards that hand engine, ignition and light state to a
 * DashboardHandler instead of toggling images. The concrete class supplies OnVehicleServiceReady,
 * which is registered with the vehicle service after base initialization, and must assign
 * _dashboardHandler before any state callback runs. Update adds light polling to the base engine
 * and ignition polling and recomputes whether any light is on when a cached flag changes.
 */
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public abstract class HCOM_PI_DashboardHandler : GenericPanelHandlerPI
    {
        [Inject]
        protected VehicleDynamics.IVehicleService _vehicleService;

        protected DashboardHandler _dashboardHandler;
        protected VehicleDatabase.UserVehicleHelper userVehicleHelper;

        private bool _isAnyLight;
        private bool _isPositionLights;
        private bool _isDipLights;
        private bool _isBeamLights;

        protected abstract void OnVehicleServiceReady();

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
        }

        /// <summary>
        /// Stops at the first light flag that changed, so one frame handles at most one light
        /// change; e.g. position and dip lights switching together are picked up over two frames.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out float value))
            {
                var isPositionLights = value == 1;
                if (_isPositionLights != isPositionLights)
                {
                    _isPositionLights = isPositionLights;
                    OnValueLights();
                    return;
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.DipLights, out value))
            {
                var isDipLights = value == 1;
                if (_isDipLights != isDipLights)
                {
                    _isDipLights = isDipLights;
                    OnValueLights();
                    return;
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out value))
            {
                var isBeamLights = value == 1;
                if (_isBeamLights != isBeamLights)
                {
                    _isBeamLights = isBeamLights;
                    OnValueLights();
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the base image logic: it only stores the state and passes engine, key and light
        /// flags to CheckState; the key override below does the same.
        /// </summary>
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            _dashboardHandler.CheckState(IsEngineRunning, KeyState, _isAnyLight);
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            _dashboardHandler.CheckState(IsEngineRunning, KeyState, _isAnyLight);
        }

        protected virtual void OnDestroy()
        {
            _dashboardHandler.OnDestroy();
        }

        /// <summary>
        /// IsAnyLightOn also checks the fog light ids, so their current readings are included
        /// whenever a polled light change triggers this.
        /// </summary>
        private void OnValueLights()
        {
            _isAnyLight = IsAnyLightOn();
            _dashboardHandler.CheckState(IsEngineRunning, KeyState, _isAnyLight);
        }
    }
}
