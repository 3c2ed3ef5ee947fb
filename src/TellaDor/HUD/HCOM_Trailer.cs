/*
 * Trailer panel that shows trailer-brake and box-opening sprites from the data bus. For non-bus
 * vehicles it also shows fifth-wheel locked and unlocked images through a TrailerHandler.
 * Initialization needs the vehicle service's static info; until the service is ready it subscribes
 * to OnServiceReady and retries from there. InitDict and the subscribe/unsubscribe pair check the
 * same descriptor fields and bus flag, so every subscription made is later removed. Bus vehicles
 * never subscribe to the fifth wheel, and SetInitialValues hides its images.
 */
using TellaDor.HUD.EventClickListener;
using TellaDor.Services.Telemetry;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Trailer : GenericPanelHandler
    {
        private HDES_TP_Trailer _descriptor;
        private TrailerHandler _trailerHandler;
        private bool _lockedFifthWheel;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private IHScreen _screen;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_TP_Trailer>();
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
                _trailerHandler = new TrailerHandler(_descriptor, _userVehicleHelper);
                base.InitializeComponent(screen, descriptor);
                Initialized = true;
            }
        }

        /// <summary>
        /// Unsubscribes itself so it runs once, then retries initialization with the stored screen
        /// and descriptor.
        /// </summary>
        private void VehicleServiceOnServiceReady(Services.IService service)
        {
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            InitializeComponent(_screen, _descriptor);
        }
        /// <summary>
        /// Registers each assigned sprite under its data bus key; the fifth-wheel locked image is
        /// registered only for non-bus vehicles.
        /// </summary>
        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.TrailerBrake))
            {
                AddSprite(DataBusKey.IsTrailerBrake, _descriptor.TrailerBrake);
            }

            if (ObjectUtil.IsNotNull(_descriptor.OpenningBox))
            {
                AddSprite(DataBusKey.BreakDoor, _descriptor.OpenningBox);
            }

            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject) && !_trailerHandler.IsBus)
            {
                AddSprite(DataBusKey.FifthWheel, _descriptor.LockedSubject);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            if (ObjectUtil.IsNotNull(_descriptor.TrailerBrake))
            {
                databus.SubscribeOnChangeValue(DataBusKey.IsTrailerBrake, ApplyOnPanel);
            }

            if (!_trailerHandler.IsBus)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FifthWheel, OnFifthWheel);
            }

            if (ObjectUtil.IsNotNull(_descriptor.OpenningBox))
            {
                databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, ApplyOnPanel);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            if (ObjectUtil.IsNotNull(_descriptor.TrailerBrake))
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.IsTrailerBrake, ApplyOnPanel);
            }

            if (!_trailerHandler.IsBus)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FifthWheel, OnFifthWheel);
            }

            if (ObjectUtil.IsNotNull(_descriptor.OpenningBox))
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, ApplyOnPanel);
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Only buses hide the three lock images; other vehicles keep the base initial values.
            if (!_trailerHandler.IsBus) return;
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject)) SetActive(_descriptor.LockedSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.LockSubject)) SetActive(_descriptor.LockSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject)) SetActive(_descriptor.UnlockedSubject, false);
        }

        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            if (_trailerHandler.IsBus) return;
            // Unity's implicit bool is false for a missing or destroyed image. The unlocked image
            // shows unless the fifth wheel is locked.
            if (_descriptor.UnlockedSubject)
            {
                SetActive(_descriptor.UnlockedSubject, !_lockedFifthWheel);
            }
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            if (_trailerHandler.IsBus) return;
            // Forcing off hides the unlocked image; forcing on leaves it to the base call.
            if (_descriptor.UnlockedSubject && !state)
            {
                SetActive(_descriptor.UnlockedSubject, false);
            }
        }

        private void OnFifthWheel(DataBusObject dataBusObject)
        {
            // The bus value must be a bool. It is stored so DisplayIndicators can use it later.
            _lockedFifthWheel = (bool) dataBusObject.Value;

            // With the engine running or key state 0 the lock image is drawn; otherwise both lock
            // images are hidden.
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                _trailerHandler.DrawLockSubject(_lockedFifthWheel);
            }
            else
            {
                _trailerHandler.DeactivateLockSubject();
            }
        }
    }
}
