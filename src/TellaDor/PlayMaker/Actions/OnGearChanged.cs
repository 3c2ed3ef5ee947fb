/*
 * Fires the Transition event whenever the gear changes on the data bus while the engine runs and
 * the gearbox is manual. On entry it subscribes to the Gear, EngineRunning and IsAutomatic bus
 * keys, first waiting for the vehicle service's ready event if needed, and it unsubscribes on
 * exit. The bus callbacks only store values. OnUpdate compares the stored gear with the last gear
 * handled and raises the event.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle have")]
    public class OnGearChanged : FsmStateAction
    {
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;
        public FsmEvent Transition;

        // services
        private IVehicleService _vehicleService;
        private IDataBusService _databus;

        // small Cache to check if we are subscribed
        private bool _isSubscribedToBus;

        // cache for current vehicle status
        private bool _isWorking;
        private bool _isAutomatic;
        private int _currentGear;
        /// <summary>
        /// _lastGear is the gear already reported; OnUpdate fires only while _currentGear differs
        /// from it.
        /// </summary>
        private int _lastGear;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService)
        {
            _vehicleService = vehicleService;
            _databus = dataBusService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (_vehicleService.IsServiceReady)
            {
                SubscribeToBus();
            }
            else
            {
                // OnVehicleReady removes this handler on its first call, so it runs once per wait.
                _vehicleService.OnServiceReady += OnVehicleReady;
            }
        }

        private void OnVehicleReady(IService service)
        {
            _vehicleService.OnServiceReady -= OnVehicleReady;
            SubscribeToBus();
        }

        private void SubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && !_isSubscribedToBus)
            {
                DataBusObject dataBusObject;

                if (_databus.TryRead(DataBusKey.Gear, out dataBusObject))
                {
                    SetCurrentGear(dataBusObject);
                    // Seeding _lastGear with the gear already engaged keeps the first update from
                    // firing for a gear selected before entry.
                    _lastGear = _currentGear;
                }

                if (_databus.TryRead(DataBusKey.EngineRunning, out dataBusObject))
                {
                    IsWorking(dataBusObject);
                }

                if (_databus.TryRead(DataBusKey.IsAutomatic, out dataBusObject))
                {
                    IsAutomatic(dataBusObject);
                }

                // Initial values are read before subscribing, so the cache is filled even if no
                // change arrives while the state runs.
                _databus.SubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);

                _isSubscribedToBus = true;
            }
        }

        private void UnsubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && _isSubscribedToBus)
            {
                _databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);

                _isSubscribedToBus = false;
            }
        }

        private void IsAutomatic(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _isAutomatic = (bool)obj.Value;
            }
        }

        private void IsWorking(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _isWorking = (bool)obj.Value;
            }
        }

        private void SetCurrentGear(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                // The bus value must be a boxed int, or the unboxing cast throws; the bool casts
                // above have the same rule.
                _currentGear = (int)obj.Value;
            }
        }

        public override void OnUpdate()
        {
            if (_isAutomatic ||
                !_isWorking ||
                _lastGear == _currentGear
                )
            {
                return;
            }


            // Updating _lastGear before sending the event makes one change fire once. Example:
            // last gear 2, current gear 3, manual gearbox, engine running: _lastGear becomes 3 and
            // the event is sent, and on the next frame 3 equals 3, so the method returns. While
            // the gearbox is automatic or the engine is stopped, _lastGear stays as it was, so a
            // change made then fires as soon as both conditions clear.
            _lastGear = _currentGear;
            Fsm.Event(Transition);
        }

        public override void OnExit()
        {
            base.OnExit();
            UnsubscribeToBus();
        }
    }
}
