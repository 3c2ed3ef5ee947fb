/*
 * Drives the oil-temperature and brake-pressure needles and the oil and battery level bars from
 * polled telemetry, and hands all drawing to a PressionHeatBatteryOthersHandler. Setup waits for
 * the vehicle service: until its RemoteStaticInfo can be read, nothing is built and Initialized
 * stays false, so Update does nothing. Each frame, Update compares the latest telemetry readings
 * with cached values and moves a needle only when its reading has changed. Engine and key state
 * gate the needles: they move only while the engine runs and KeyState is zero or more, and they
 * are reset to zero when the engine stops.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_PressionHeatBatteryOthers : GenericPanelHandlerPI
    {
        #region Fields

        [Inject] private IVehicleService _vehicleService;
        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        private IHScreen _screen;
        protected NeedleHandler _needleHandler;
        private PressionHeatBatteryOthersHandler _pressionHeatBatteryOthersHandler;

        private UserVehicleHelper _userVehicleHelper;
        private float _motorOilTem;
        private float _brakePressure;

        #endregion

        #region Methods Public

        /// <summary>
        /// The base setup, the needle handler and the drawing handler are created only once vehicle
        /// info exists; otherwise this method runs again from VehicleServiceOnServiceReady.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBatteryOthers)descriptor;
            _screen = screen;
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
                base.InitializeComponent(screen, descriptor);
                _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);
                _pressionHeatBatteryOthersHandler =
                    new PressionHeatBatteryOthersHandler(_descriptor, coroutineService, _userVehicleHelper,
                        _needleHandler);
                Initialized = true;
            }
        }

        #endregion

        #region Methods Private

        private void VehicleServiceOnServiceReady(IService service)
        {
            // Unsubscribes first so this handler runs only once, then retries the whole
            // initialization now that the info can be read.
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            InitializeComponent(_screen, _descriptor);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _pressionHeatBatteryOthersHandler.SetInitialValues();
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // Shows fixed levels here, four for oil and five for battery, rather than telemetry
            // readings.
            _pressionHeatBatteryOthersHandler.OnOilLevel(4);
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(5);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            _pressionHeatBatteryOthersHandler.OnOilLevel(state ? 6 : 0);
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(state ? 6 : 0);
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            // With the key at -1 and the engine off, the needles are reset and both level bars are
            // forced to zero, and DisplayIndicators is skipped.
            if (KeyState == -1 && !IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.SetInitialValues();
                ForceDisplayIndicators(false);
                return;
            }

            if (!IsEngineRunning)
            {
                _pressionHeatBatteryOthersHandler.SetInitialValues();
            }
            else
            {
                OnMotorOilTem();
                OnBrakePressure();
            }

            DisplayIndicators(false);
        }

        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }

            base.Update();
            CheckMotorOilTemperature();
            CheckBrakePressure();
        }

        private void CheckMotorOilTemperature()
        {
            // The cache starts at 0, so a first reading of exactly 0 triggers no update.
            if (_telemetryService.TryGetValue(TelemetryId.MotorOilTem, out float value) &&
                value != _motorOilTem)
            {
                _motorOilTem = value;
                OnMotorOilTem();
            }
        }

        private void OnMotorOilTem()
        {
            if (!ObjectUtil.IsNull(_descriptor.HeatNeedle.Pivot) && IsEngineRunning && KeyState >= 0)
            {
                float destinationValue = NeedleValueFor(TelemetryId.MotorOilTem);
                _pressionHeatBatteryOthersHandler.SetHeatNeedle(destinationValue);
            }
        }

        private void CheckBrakePressure()
        {
            if (_telemetryService.TryGetValue(TelemetryId.BrakePressure, out float value) &&
                value != _brakePressure)
            {
                _brakePressure = value;
                OnBrakePressure();
            }
        }
        
        private void OnBrakePressure()
        {
            if (!ObjectUtil.IsNull(_descriptor.BarNeedle.Pivot) && IsEngineRunning && KeyState >= 0)
            {
                float destinationValue = NeedleValueFor(TelemetryId.BrakePressure);
                _pressionHeatBatteryOthersHandler.SetBarNeedle(destinationValue);
            }
        }
        
        #endregion
    }
}
