/*
 * Draws the onboard speed-control indicator for the main vehicle from two inputs: data bus values
 * for target speed and speed-limit exceeding, and mode and status events from the vehicle's speed
 * control device. Every handler writes its value into the shared OnBoardTechnology view and then
 * redraws it with SetControlDevice using the current engine state. The last target speed is cached
 * so that engine and ignition changes can re-push it when the bus has no value. Device events are
 * attached once the vehicle is ready and detached in Close.
 */
using UnityEngine;
using TellaDor.Services.Telemetry;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_OnBoardTechnology : GenericPanelHandler
    {
        #region Fields
        private HDES_TP_OnboardTechnology _descriptor;
        private OnBoardTechnology _onBoardTechnology;
        private IVehicle _vehicleQuery;
        private ISpeedControlDevice _speedControlDevice;

        /// <summary>
        /// Last target speed pushed to the view; engine and ignition handlers use it as the
        /// fallback when the bus holds no TargetSpeedInKmH value.
        /// </summary>
        private float _targetSpeedInKmH;
        #endregion

        #region GenericPanelHandler
        /// <summary>
        /// The view is built and scaled to the descriptor's LimiterSpeed before base
        /// initialization, and the vehicle-ready callback is registered so device events can be
        /// hooked once the main vehicle exists.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_OnboardTechnology)descriptor;
            _onBoardTechnology = new OnBoardTechnology(_descriptor, coroutineService);
            _onBoardTechnology.SetScale(_descriptor.LimiterSpeed);
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            // Starts the target at 0 km/h if the bus has no value, and starts the device indicator
            // at Deactive/None until the vehicle's device reports.
            OnTargetSpeedInKmH(new DataBusObject(DataBusKey.TargetSpeedInKmH, GetValue<float>(DataBusKey.TargetSpeedInKmH, 0)));
            _onBoardTechnology.SetSpeedControlDevice(SpeedControlDevice.Status.Deactive, SpeedControlDevice.Mode.None);
            SetActive(_descriptor.TempomatArtImage, false);
            base.SetInitialValues();
        }

        private void OnVehicleReady()
        {
            _vehicleQuery = vehicleService.MainVehicle.Dynamics;
            _speedControlDevice = _vehicleQuery.GetInteriorComponent<ISpeedControlDevice>();
            // If the vehicle has no speed control device, no events are hooked and the indicator
            // keeps its initial Deactive/None state.
            if (ObjectUtil.IsNull(_speedControlDevice))
            {
                return;
            }
            // Mode and status events share one handler, which re-reads both current values from
            // the device each time.
            _speedControlDevice.OnModeChanged += OnSpeedControlDeviceChanged;
            _speedControlDevice.OnStatusChanged += OnSpeedControlDeviceChanged;
        }

        private void OnSpeedControlDeviceChanged()
        {
            _onBoardTechnology.SetSpeedControlDevice(_speedControlDevice.CurrentStatus, _speedControlDevice.CurrentMode);
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, OnTargetSpeedInKmH);
            databus.SubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, OnTryingMoveFasterThanSpeedLimit);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, OnTargetSpeedInKmH);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsTriyingMoveFasterThanSpeedLimit, OnTryingMoveFasterThanSpeedLimit);
        }

        protected override void OnEngineRunning(DataBusObject data)
        {
            IsEngineRunning = (bool)data.Value;
            // Re-pushes the target speed through OnTargetSpeedInKmH, falling back to the cached
            // value, so the control device is redrawn with the new engine state.
            OnTargetSpeedInKmH(new DataBusObject(DataBusKey.TargetSpeedInKmH, GetValue<float>(DataBusKey.TargetSpeedInKmH, _targetSpeedInKmH)));
        }

        protected override void OnIgnitionKey(DataBusObject data)
        {
            base.OnIgnitionKey(data);
            // Only with KeyState 0 and the engine off is SetControlDevice passed true as its
            // second argument; every other path in this class passes false.
            if (KeyState == 0 && !IsEngineRunning)
            {
                var targetSpeed = new DataBusObject(DataBusKey.TargetSpeedInKmH, GetValue<float>(DataBusKey.TargetSpeedInKmH, _targetSpeedInKmH));

                _onBoardTechnology.SetTargetSpeedInKmH((float)targetSpeed.Value);
                _targetSpeedInKmH = (float)targetSpeed.Value;
                _onBoardTechnology.SetControlDevice(IsEngineRunning, true);
            }
        }

        private void OnTargetSpeedInKmH(DataBusObject data)
        {
            _onBoardTechnology.SetTargetSpeedInKmH((float)data.Value);
            _targetSpeedInKmH = (float)data.Value;
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        private void OnTryingMoveFasterThanSpeedLimit(DataBusObject data)
        {
            _onBoardTechnology.IsExceedingSpeedLimit((bool)data.Value);
            _onBoardTechnology.SetControlDevice(IsEngineRunning, false);
        }

        protected override void Close()
        {
            base.Close();
            // Both references are set in OnVehicleReady; if it never ran or found no device, there
            // are no handlers to detach.
            if(_vehicleQuery != null && _speedControlDevice != null)
            {
                _speedControlDevice.OnModeChanged -= OnSpeedControlDeviceChanged;
                _speedControlDevice.OnStatusChanged -= OnSpeedControlDeviceChanged;
            }
        }
        #endregion
    }
}
