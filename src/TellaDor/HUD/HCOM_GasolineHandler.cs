/*
 * Data-bus panel component for the fuel and engine-temperature needles, passing movement on to
 * GasolineHandler. Initialization waits for the vehicle service. Until its static vehicle info
 * exists, no GasolineHandler is built, base initialization is skipped and Initialized stays unset.
 * Bus updates move a needle only while the engine runs and the key is 0 or above.
 */
using UnityEngine;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_GasolineHandler : GenericPanelHandler
    {
        private HDES_TP_Gasoline _descriptor;
        protected NeedleHandler _needleHandler;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private GasolineHandler _gasolineHandler;
        private IHScreen _screen;

        /// <summary>
        /// If the service is not ready, this subscribes to OnServiceReady and leaves the component
        /// uninitialized. The callback stores the info and calls this method again, which then
        /// finds _userVehicleHelper set and completes initialization.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gasoline)descriptor;
            _screen = screen;
            _needleHandler = new NeedleHandler(5, databus, coroutineService);
            if(vehicleService.IsServiceReady)
            {
                _userVehicleHelper = vehicleService.StaticInfo;
            }
            else
            {
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }
            if(_userVehicleHelper != null)
            {
                base.InitializeComponent(screen, descriptor);
                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
                Initialized = true;
            }            
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(_screen, _descriptor);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // This relies on _gasolineHandler, which exists only after initialization has
            // completed.
            _gasolineHandler.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Pivot uses Unity's object-to-bool test. Subscriptions are added only for needles
            // that exist, and UnsubscribeToBus repeats the same checks so each add has a matching
            // remove.
            if(_descriptor.EngineTemperatureNeedle.Pivot)
            {
                databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
            }
            if(_descriptor.FuelNeedle.Pivot)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if(_descriptor.EngineTemperatureNeedle.Pivot)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
            }
            if(_descriptor.FuelNeedle.Pivot)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
            }
        }

        private void OnEngineTemperature(DataBusObject obj)
        {
            if(ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
            {
                return;
            }
            // The event payload is ignored; the current value is read again through
            // NeedleValueFor.
            if(IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
            }
        }

        private void OnFillRate(DataBusObject obj)
        {
            if(ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot))
            {
                return;
            }
            if(IsEngineRunning && KeyState >= 0)
            {
                _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // This overrides without calling base. Key 0 or above redraws both present needles
            // from current bus values even with the engine off. Key -1 resets them to 0, and lower
            // keys change nothing.
            KeyState = (int)dataBusObject.Value;

            if(KeyState >= 0)
            {
                if(_descriptor.FuelNeedle.Pivot)
                {
                    _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));
                }
                if(_descriptor.EngineTemperatureNeedle.Pivot)
                {
                    _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
                }
            }
            else if(KeyState == -1)
            {
                _gasolineHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            // Starting the engine replays the stored ignition key (default 0) to redraw from
            // current values. Stopping it leaves the needles in place.
            if(IsEngineRunning)
            {
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue(DataBusKey.IgnitionKey, 0)));
            }
        }
    }
}
