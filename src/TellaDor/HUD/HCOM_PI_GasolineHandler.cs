/*
 * Telemetry-polled panel for the fuel and engine-temperature needles, built on GasolineHandler but
 * using the vehicle service's RemoteStaticInfo. Initialization waits until that info exists,
 * either immediately or in the OnServiceReady callback, and Update does nothing before then. Each
 * frame CheckValues compares the latest temperature and fill readings with the previous ones. A
 * needle moves only when its reading changed, the engine runs and the key is 0 or above.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_GasolineHandler : GenericPanelHandlerPI
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private HDES_TP_Gasoline _descriptor;
        private IHScreen _screen;
        protected NeedleHandler _needleHandler;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private GasolineHandler _gasolineHandler;

        private float _engineTemperature;
        private float _fillRate;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gasoline)descriptor;
            _screen = screen;
            _needleHandler = new NeedleHandler(5, _telemetryService, coroutineService);

            if (_vehicleService.IsServiceReady)
            {
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            if (_userVehicleHelper != null)
            {
                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
                base.InitializeComponent(screen, descriptor);
                Initialized = true;
            }
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;

            // Initialization happens here directly, guarded by !Initialized, rather than by
            // calling InitializeComponent again. A null RemoteStaticInfo leaves the component
            // uninitialized.
            if (_userVehicleHelper != null && !Initialized)
            {
                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
                base.InitializeComponent(_screen, _descriptor);
                Initialized = true;
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _gasolineHandler.SetInitialValues();
        }

        private void OnEngineTemperature(float value)
        {
            if (ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
            {
                return;
            }
            if (IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetEngineTemperatureNeedle(value);
            }
        }

        private void OnFillRate(float value)
        {
            if (ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot))
            {
                return;
            }
            if (IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetFuelNeedle(value);
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;

            // Key 0 or above redraws present needles from current telemetry through
            // NeedleValueFor, even with the engine off. Key -1 returns both needles to 0, and
            // lower keys are ignored.
            if (KeyState >= 0)
            {
                if (_descriptor.FuelNeedle.Pivot)
                {
                    _gasolineHandler.SetFuelNeedle(NeedleValueFor(TelemetryId.FillRate));
                }
                if (_descriptor.EngineTemperatureNeedle.Pivot)
                {
                    _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(TelemetryId.EngineTemperature));
                }
            }
            else if (KeyState == -1)
            {
                _gasolineHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            // Only an engine start replays the ignition key; stopping the engine leaves the
            // needles as they are.
            if (IsEngineRunning)
            {
                OnIgnitionKey(this.GetValue(TelemetryId.IgnitionKey, 0));
            }
        }

        private void CheckValues()
        {
            // Engine Temperature.
            float temp;
            // Pivot is tested with Unity's object-to-bool conversion. _engineTemperature and
            // _fillRate start at 0, so a first reading of exactly 0 is not forwarded. The stored
            // value is updated even when OnEngineTemperature ignores it because the engine is off,
            // so that reading is not resent later. An engine start covers this through
            // OnIgnitionKey, which reads telemetry afresh.
            if (_descriptor.EngineTemperatureNeedle.Pivot && _telemetryService.TryGetValue(TelemetryId.EngineTemperature, out temp) && _engineTemperature != temp)
            {
                _engineTemperature = temp;
                OnEngineTemperature(temp);
            }

            // Fuel level.
            float fill;
            if (_descriptor.FuelNeedle.Pivot && _telemetryService.TryGetValue(TelemetryId.FillRate, out fill) && _fillRate != fill)
            {
                _fillRate = fill;
                OnFillRate(fill);
            }
        }

        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            base.Update();
            CheckValues();
        }
    }
}
