/*
 * Draws the same onboard speed-control indicator as the data bus panel, but polls the telemetry
 * service on every Update instead of subscribing to changes. CheckValues compares each reading
 * with the last value stored in a field and calls the matching handler only when it differs. The
 * handlers push values into the shared OnBoardTechnology view and redraw it with SetControlDevice
 * using the current engine state. Target speed is also re-pushed on engine changes, and on
 * ignition key 0 with the engine off.
 */
using UnityEngine;
using TellaDor.Services.Telemetry;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_OnBoardTechnology : GenericPanelHandlerPI
    {
        #region Fields
        private HDES_TP_OnboardTechnology _descriptor;
        private OnBoardTechnology _onBoardTechnology;

        private float _targetSpeedInKmH;
        /// <summary>
        /// Last values read from telemetry; CheckValues compares against these so handlers run only
        /// on change. Mode and status start at their enum's zero value, so a first reading equal to
        /// that fires nothing.
        /// </summary>
        private bool _isTryingMoveFasterThanSpeedLimit;
        private SpeedControlDevice.Status _currentStatus;
        private SpeedControlDevice.Mode _currentMode;
        #endregion

        #region GenericPanelHandler
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_OnboardTechnology)descriptor;
            _onBoardTechnology = new OnBoardTechnology(_descriptor, coroutineService);
            _onBoardTechnology.SetScale(_descriptor.LimiterSpeed);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            // With no telemetry value the target starts at 0, and the indicator starts at
            // Deactive/None while _currentStatus and _currentMode keep their defaults.
            OnTargetSpeedInKmH(GetValue<float>(TelemetryId.TargetSpeedInKmH, 0));
            _onBoardTechnology.SetSpeedControlDevice(SpeedControlDevice.Status.Deactive, SpeedControlDevice.Mode.None);
            SetActive(_descriptor.TempomatArtImage, false);
            base.SetInitialValues();
        }

        /// <summary>
        /// Pushes the cached status and mode rather than a fresh reading, so CheckValues must store
        /// the new value before calling this.
        /// </summary>
        private void OnSpeedControlDeviceChanged()
        {
            _onBoardTechnology.SetSpeedControlDevice(_currentStatus, _currentMode);
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        /// <summary>
        /// Re-pushes the target speed, falling back to the cached value, so the indicator is
        /// redrawn with the new engine state.
        /// </summary>
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            OnTargetSpeedInKmH(GetValue<float>(TelemetryId.TargetSpeedInKmH, _targetSpeedInKmH));
        }

        protected override void OnIgnitionKey(int keyState)
        {
            base.OnIgnitionKey(keyState);
            // Only here is SetControlDevice passed true as its second argument; every other path
            // passes false.
            if (KeyState == 0 && !IsEngineRunning)
            {
                var targetSpeed = GetValue<float>(TelemetryId.TargetSpeedInKmH, _targetSpeedInKmH);

                _onBoardTechnology.SetTargetSpeedInKmH(targetSpeed);
                _targetSpeedInKmH = targetSpeed;
                _onBoardTechnology.SetControlDevice(IsEngineRunning, true);
            }
        }

        private void OnTargetSpeedInKmH(float data)
        {
            _onBoardTechnology.SetTargetSpeedInKmH(data);
            _targetSpeedInKmH = data;
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        private void OnTryingMoveFasterThanSpeedLimit(bool data)
        {
            _onBoardTechnology.IsExceedingSpeedLimit(data);
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        private void CheckValues()
        {
            float speedControlDeviceMode, speedControlDeviceStatus;
            // Telemetry delivers floats, so mode and status are compared as ints and cast through
            // int to the enum. If both change in the same frame, the indicator is redrawn twice,
            // once per field.
            if (_telemetryService.TryGetValue(TelemetryId.SpeedControlDeviceMode, out speedControlDeviceMode) && (int)_currentMode != speedControlDeviceMode)
            {
                _currentMode = (SpeedControlDevice.Mode)(int)speedControlDeviceMode;
                OnSpeedControlDeviceChanged();
            }
            if (_telemetryService.TryGetValue(TelemetryId.SpeedControlDeviceStatus, out speedControlDeviceStatus) && (int)_currentStatus != speedControlDeviceStatus)
            {
                _currentStatus = (SpeedControlDevice.Status)(int)speedControlDeviceStatus;
                OnSpeedControlDeviceChanged();
            }

            float targetSpeed;
            // Exact float comparison: any change in the reading, however small, re-pushes the
            // target speed.
            if (_telemetryService.TryGetValue(TelemetryId.TargetSpeedInKmH, out targetSpeed) && _targetSpeedInKmH != targetSpeed)
            {
                OnTargetSpeedInKmH(targetSpeed);
            }

            float isTryingMoveFasterThanSpeedLimit;
            if (_telemetryService.TryGetValue(TelemetryId.IsTriyingMoveFasterThanSpeedLimit, out isTryingMoveFasterThanSpeedLimit))
            {
                // Any nonzero reading counts as true, for example 1 or 0.5; only exactly 0 is
                // false.
                bool isTryingMoveFasterThanSpeedLimitData = isTryingMoveFasterThanSpeedLimit == 0 ? false : true;
                if (_isTryingMoveFasterThanSpeedLimit != isTryingMoveFasterThanSpeedLimitData)
                {
                    _isTryingMoveFasterThanSpeedLimit = isTryingMoveFasterThanSpeedLimitData;
                    OnTryingMoveFasterThanSpeedLimit(isTryingMoveFasterThanSpeedLimitData);
                }
            }
        }

        protected override void Update()
        {
            // Polling waits until InitializeComponent has set Initialized, because CheckValues
            // uses _onBoardTechnology, which is created there.
            if(!Initialized)
            {
                return;
            }
            base.Update();
            CheckValues();
        }
        #endregion
    }
}
