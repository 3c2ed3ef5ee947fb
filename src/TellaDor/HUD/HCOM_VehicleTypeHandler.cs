/*
 * Data-bus version of the vehicle-type panel. It shows the current vehicle's image and, for buses
 * or vehicles with a ramp, door, stop-brake and ramp indicators through a VehicleTypeHandler.
 * Initialization needs the vehicle service's static info, the dashboard sprite atlas and a
 * non-empty VEHICLE_TYPE exercise parameter; if the parameter is missing it logs an error and
 * stops. Subscriptions depend on IsBus and HasRamp, which are fixed once the handler exists, so
 * unsubscribing removes the same set. Handlers store the last stop-brake and ramp values and gate
 * display on engine and key state.
 */
using TellaDor.Configuration;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_VehicleTypeHandler : GenericPanelHandler
    {
        [Inject] private TellaDor.Services.IContextService _contextService;
        [Inject] private IConfiguration configurationService;
        protected HDES_TP_VehicleType _descriptor;
        private VehicleTypeHandler _vehicleTypeHandler;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private IHScreen _screen;
        private SpriteAtlas _vehicleScenesAtlas;
        /// <summary>
        /// Last ramp status from the bus, starting at -1, which the handler shows as no ramp.
        /// </summary>
        private int currentRampStatus = -1;
        /// <summary>
        /// Last stop-brake state from the bus, replayed by DisplayIndicators.
        /// </summary>
        private bool isActiveStopBrake = false;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_VehicleType) descriptor;
            _screen = screen;

            if (vehicleService.IsServiceReady)
                _userVehicleHelper = vehicleService.StaticInfo;
            else
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;

            _vehicleScenesAtlas = _guiService.GetSpriteAtlas("HUD_VehicleDashboardAtlas.spriteatlas", HandleOnAtlasReady);
            if (!_contextService.OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out var vehicleType))
            {
                Debug.LogError("No se ha encontrado vehicleType en el contexto", this);
                return;
            }
            if (_userVehicleHelper != null && _vehicleScenesAtlas && vehicleType != string.Empty)
            {
                _vehicleTypeHandler = new VehicleTypeHandler(_descriptor, _userVehicleHelper, _vehicleScenesAtlas, vehicleType, configurationService);
                base.InitializeComponent(screen, descriptor);
                Initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes itself, then reruns the whole initialization with the stored screen and
        /// descriptor.
        /// </summary>
        private void VehicleServiceOnServiceReady(Services.IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(_screen, _descriptor);
        }

        /// <summary>
        /// Only stores the atlas; initialization is not rerun from here.
        /// </summary>
        private void HandleOnAtlasReady(object atlas)
        {
            _vehicleScenesAtlas = (SpriteAtlas) atlas;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            if (_vehicleTypeHandler.IsBus)
            {
                // Doors are handled on every write, not only on change, so repeated door arrays
                // are re-applied. The value is a bool array.
                databus.SubscribeOnWriteValue(DataBusKey.Doors, OnDoors);
                databus.SubscribeOnChangeValue(DataBusKey.StopBrake, OnStopBrake);
            }

            if (_vehicleTypeHandler.HasRamp)
            {
                databus.SubscribeOnChangeValue(DataBusKey.StatusRamp, OnStatusRamp);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if (_vehicleTypeHandler.IsBus)
            {
                databus.UnsubscribeOnWriteValue(DataBusKey.Doors, OnDoors);
                databus.UnsubscribeOnChangeValue(DataBusKey.StopBrake, OnStopBrake);
            }

            if (_vehicleTypeHandler.HasRamp)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.StatusRamp, OnStatusRamp);
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            base.OnEngineRunning(dataBusObject);
             _vehicleTypeHandler.OnEngineRunning(IsEngineRunning);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            base.OnIgnitionKey(dataBusObject);
            _vehicleTypeHandler.OnIgnitionKey(KeyState);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);

            UpdateDisplayIndicators();
            // Reuses the bus handlers with built objects: current doors (empty array if unset),
            // then the last ramp and stop-brake values.
            OnDoors(new DataBusObject(DataBusKey.Doors, GetValue(DataBusKey.Doors, new bool[0])));
            OnStatusRamp(new DataBusObject(DataBusKey.StatusRamp, currentRampStatus));
            OnStopBrake(new DataBusObject(DataBusKey.StopBrake, isActiveStopBrake));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            UpdateDisplayIndicators();
            if (ObjectUtil.IsNotNull(_descriptor.BusFrontDoor) && ObjectUtil.IsNotNull(_descriptor.BusBackDoor))
            {
                // Forces both doors to the given state; for example, false hides both.
                _vehicleTypeHandler.ApplyEventOpenDoors(new[] {state, state});
            }
        }

        public void UpdateDisplayIndicators()
        {
            // The vehicle image is visible only while the engine runs and the initial animation
            // has ended.
            if (IsEngineRunning && !IsInitialAnimation)
            {
                _vehicleTypeHandler.SetActiveVehicleImage(true);
                OnDoors(new DataBusObject(DataBusKey.Doors, GetValue(DataBusKey.Doors, new bool[0])));
            }
            else
            {
                _vehicleTypeHandler.SetActiveVehicleImage(false);
            }
        }

        private void OnDoors(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNotNull(_descriptor.BusFrontDoor) && ObjectUtil.IsNotNull(_descriptor.BusBackDoor))
            {
                // Same as engine running or key state 0. Otherwise, or during the initial
                // animation, an empty array hides every door.
                if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
                {
                    if (!IsInitialAnimation)
                    {
                        _vehicleTypeHandler.ApplyEventOpenDoors((bool[]) dataBusObject.Value);
                        return;
                    }
                }

                _vehicleTypeHandler.ApplyEventOpenDoors(new bool[0]);
            }
        }

        private void OnStopBrake(DataBusObject dataBusObject)
        {
            // Stored before the gating check so a later redisplay restores it.
            isActiveStopBrake = (bool) dataBusObject.Value;
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                if (!IsInitialAnimation)
                {
                    _vehicleTypeHandler.ApplyStatusStopBrake(isActiveStopBrake);
                    return;
                }
            }

            _vehicleTypeHandler.ApplyStatusStopBrake(false);
        }

        private void OnStatusRamp(DataBusObject dataBusObject)
        {
            currentRampStatus = (int) dataBusObject.Value;
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                if (!IsInitialAnimation)
                {
                    _vehicleTypeHandler.ApplyStatusRamp(currentRampStatus);
                    return;
                }
            }

            // -1 hits the default case in ApplyStatusRamp and hides the ramp.
            _vehicleTypeHandler.ApplyStatusRamp(-1);
        }
    }
}
