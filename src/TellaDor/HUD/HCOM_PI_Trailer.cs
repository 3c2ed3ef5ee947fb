/*
 * Registers the trailer brake, trailer door and fifth-wheel lamps and polls the brake and
 * fifth-wheel telemetry readings. Setup needs static vehicle info from the vehicle service. If the
 * service is not ready, VehicleServiceOnServiceReady completes the setup later with the stored
 * screen and descriptor. The TrailerHandler built from that info says whether the vehicle is a
 * bus. For a bus only the brake lamp is polled and the three lock lamps are hidden.
 */
using DataBus;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;
using VehicleDatabase;
using VehicleDynamics;
namespace TellaDor.HUD
{
    public class HCOM_PI_Trailer : GenericPanelHandlerPI
    {
        [Inject] private IVehicleService _vehicleService;
        private HDES_TP_Trailer _descriptor;
        private TrailerHandler _trailerHandler;
        
        private UserVehicleHelper _userVehicleHelper;
        private IHScreen _screen;
        private bool _lockedFifthWheel;
        private float _brakeTrailer;
        
        /// <summary>
        /// If the service is ready but RemoteStaticInfo is null, this returns with no handler and
        /// no subscription, so the panel stays uninitialized and Update does nothing.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Trailer) descriptor;
            _screen = screen;
            if (_vehicleService.IsServiceReady)
            {
                _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            }
            else
            {
                _vehicleService.OnServiceReady += VehicleServiceOnServiceReady;
            }
            
            if(_userVehicleHelper == null)
                return;
                
            _trailerHandler = new TrailerHandler(_descriptor, _userVehicleHelper);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        private void VehicleServiceOnServiceReady(IService service)
        {
            // Detaches itself first so it runs once. It uses the _screen saved earlier to complete
            // the base setup.
            _vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            if (_userVehicleHelper == null)
                return;

            _trailerHandler = new TrailerHandler(_descriptor, _userVehicleHelper);
            base.InitializeComponent(_screen, _descriptor);
            Initialized = true;
        }

        /// <summary>
        /// For a bus, all three lock lamps are hidden after the base values are set.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            if(!_trailerHandler.IsBus)
                return;
            
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject))
                SetActive(_descriptor.LockedSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.LockSubject))
                SetActive(_descriptor.LockSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject))
                SetActive(_descriptor.UnlockedSubject, false);
        }

        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.TrailerBrake))
                AddSprite(TelemetryId.BrakeTrailer, _descriptor.TrailerBrake);
            if (ObjectUtil.IsNotNull(_descriptor.OpenningBox))
                AddSprite(TelemetryId.TrailerDoor, _descriptor.OpenningBox);
            // The fifth-wheel reading is tied to LockedSubject only for vehicles that are not
            // buses.
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject) && !_trailerHandler.IsBus)
                AddSprite(TelemetryId.FifthWheel, _descriptor.LockedSubject);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            if(_trailerHandler.IsBus)
                return;
            // UnlockedSubject shows while the cached fifth wheel is not locked.
            if (_descriptor.UnlockedSubject)
                SetActive(_descriptor.UnlockedSubject, !_lockedFifthWheel);
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            if(_trailerHandler.IsBus)
                return;
            // UnlockedSubject is only forced off, and forcing on leaves it as it is.
            if (_descriptor.UnlockedSubject && !state)
                SetActive(_descriptor.UnlockedSubject, false);
        }

        protected override void Update()
        {
            if (!Initialized)
                return;
            
            base.Update();
            if (_telemetryService.TryGetValue(TelemetryId.BrakeTrailer, out var brakeTrailer))
            {
                if (_brakeTrailer != brakeTrailer)
                {
                    _brakeTrailer = brakeTrailer;
                    ApplyOnPanel(TelemetryId.BrakeTrailer, brakeTrailer);
                }
            }
            
            if(_trailerHandler.IsBus)
                return;

            if (_telemetryService.TryGetValue(TelemetryId.FifthWheel, out var lockedFifthWheel))
            {
                // Only a reading of exactly 1 means locked, so 0 and 2 both mean unlocked.
                // OnFifthWheel runs only when that boolean flips.
                var fifthWheelState = lockedFifthWheel == 1;//1 is locked
                if (_lockedFifthWheel != fifthWheelState)
                    OnFifthWheel(fifthWheelState);
            }
        }
        
        /// <summary>
        /// Caches the new lock state, then draws the lock lamp when the engine runs or KeyState is
        /// 0, and deactivates it otherwise.
        /// </summary>
        private void OnFifthWheel(bool state)
        {
            _lockedFifthWheel = state;
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
                _trailerHandler.DrawLockSubject(_lockedFifthWheel);
            else
                _trailerHandler.DeactivateLockSubject();
        }
    }
}
