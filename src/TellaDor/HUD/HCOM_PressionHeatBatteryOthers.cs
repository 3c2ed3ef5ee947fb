/*
 * Drives the same needles and level bars as the telemetry-polling variant, but is fed by data-bus
 * callbacks instead of per-frame checks. Initialization waits for the vehicle service's static
 * info; once that info exists, the base setup runs and the drawing handler is created. Oil level,
 * battery level and brake pressure are subscribed on value change, while oil temperature is
 * subscribed on write. Needles move only while the engine runs and KeyState is zero or more.
 */
using TellaDor.Services;
using VehicleDatabase;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PressionHeatBatteryOthers : GenericPanelHandler
    {
        #region Fields

        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        private IHScreen _screen;

        protected NeedleHandler _needleHandler;
        private PressionHeatBatteryOthersHandler _pressionHeatBatteryOthersHandler;

        private UserVehicleHelper _userVehicleHelper;
        private bool _isNoFuel;

        private bool _isEngineFailure;

        private bool _isOverheating;

        #endregion

        #region Methods Public

        /// <summary>
        /// Nothing is built until vehicle info is present; the deferred path re-enters this method
        /// from VehicleServiceOnServiceReady.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_PressionHeatBatteryOthers)descriptor;
            _screen = screen;
            if (vehicleService.IsServiceReady)
            {
                _userVehicleHelper = vehicleService.StaticInfo;
            }
            else
            {
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }

            if (_userVehicleHelper != null)
            {
                base.InitializeComponent(screen, descriptor);
                _needleHandler = new NeedleHandler(5f, databus, coroutineService);
                _pressionHeatBatteryOthersHandler =
                    new PressionHeatBatteryOthersHandler(_descriptor, coroutineService, _userVehicleHelper,
                        _needleHandler);
                Initialized = true;
            }
        }

        #endregion

        private void VehicleServiceOnServiceReady(IService service)
        {
            // Removes itself before retrying, so a later ready event does not initialize the panel
            // again.
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(_screen, _descriptor);
        }

        #region Methods Private

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            databus.SubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.SubscribeOnChangeValue(DataBusKey.BrakePressure, OnBrakePressure);
        }

        /// <summary>
        /// Mirrors SubscribeToBus key for key and handler for handler, so each subscription has a
        /// matching removal.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.OilLevel, OnOilLevel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryLevel, OnBatteryLevel);
            databus.UnsubscribeOnWriteValue(DataBusKey.MotorOilTem, OnMotorOilTem);
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePressure, OnBrakePressure);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _pressionHeatBatteryOthersHandler.SetInitialValues();
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            // The second GetValue argument is 4 for oil and 5 for battery; the result is wrapped
            // in a DataBusObject so the bus handlers can be reused.
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, 4)));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, 5)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            OnOilLevel(new DataBusObject(DataBusKey.OilLevel, GetValue(DataBusKey.OilLevel, state ? 6 : 0)));
            OnBatteryLevel(new DataBusObject(DataBusKey.BatteryLevel, GetValue(DataBusKey.BatteryLevel, state ? 6 : 0)));
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            // With the key at -1 and the engine off, the needles are zeroed and the level bars
            // forced off, and the method returns before DisplayIndicators.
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
                // Passing null works because both handlers ignore their argument and read the
                // needle value by key.
                OnMotorOilTem(null);
                OnBrakePressure(null);
            }

            DisplayIndicators(false);
        }

        private void OnOilLevel(DataBusObject obj)
        {
            // The bus value must be a boxed int; the unboxing cast throws for any other type.
            int value = (int)obj.Value;
            _pressionHeatBatteryOthersHandler.OnOilLevel(value);
        }

        private void OnBatteryLevel(DataBusObject obj)
        {
            int value = (int)obj.Value;
            _pressionHeatBatteryOthersHandler.OnBatteryLevel(value);
        }
        
        private void OnMotorOilTem(DataBusObject obj)
        {
            // Panels without a heat needle pivot skip this update.
            if (ObjectUtil.IsNull(_descriptor.HeatNeedle.Pivot))
            {
                return;
            }
            
            if (IsEngineRunning && KeyState >= 0)
            {
                float destinationValue = NeedleValueFor(DataBusKey.MotorOilTem);
                _pressionHeatBatteryOthersHandler.SetHeatNeedle(destinationValue);
            }
        }

        private void OnBrakePressure(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.BarNeedle.Pivot))
            {
                return;
            }

            if (IsEngineRunning && KeyState >= 0)
            {
                float destinationValue = NeedleValueFor(DataBusKey.BrakePressure);
                _pressionHeatBatteryOthersHandler.SetBarNeedle(destinationValue);
            }
        }

        #endregion
    }
}
