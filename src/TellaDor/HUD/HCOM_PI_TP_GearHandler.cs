/*
 * Telemetry-polled gear indicator that keeps a local copy of each gear flag and pushes every
 * change into a TP_GearHandler, whose SetGear draws the display. The copies let the handler be
 * rebuilt when the vehicle's remote static info arrives and then be given the full current state
 * again. Update compares each telemetry reading with its copy and calls the matching setter only
 * on change. Ignition and engine events also trigger a redraw.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_TP_GearHandler : GenericPanelHandlerPI
    {
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        private HDES_TP_Gear _descriptor;
        private TP_GearHandler _gearHandler;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;

        private bool _isAutomatic;
        /// <summary>
        /// Each mirror property stores its field and forwards the value to _gearHandler, so these
        /// setters need the handler to exist. The fields keep the last values for OnServiceReady to
        /// replay.
        /// </summary>
        public bool IsAutomatic
        {
            get { return _isAutomatic; }
            set { _isAutomatic = value; _gearHandler.IsAutomatic = value; }
        }

        private bool _isManual;
        public bool IsManual
        {
            get { return _isManual; }
            set { _isManual = value; _gearHandler.IsManual = value; }
        }

        private bool _isPreselectedGear;
        public bool IsPreselectedGear
        {
            get { return _isPreselectedGear; }
            set { _isPreselectedGear = value; _gearHandler.IsPreselectedGear = value; }
        }

        private bool _isGearboxShifting;
        public bool IsGearboxShifting
        {
            get { return _isGearboxShifting; }
            set { _isGearboxShifting = value; _gearHandler.IsGearboxShifting = value; }
        }

        private int _gear;
        public int Gear
        {
            get { return _gear; }
            set { _gear = value; _gearHandler.Gear = value; }
        }

        private int _gearInSecuencial;
        public int GearInSecuencial
        {
            get { return _gearInSecuencial; }
            set { _gearInSecuencial = value; _gearHandler.GearInSecuencial = value; }
        }

        private int _automaticGear;
        public int AutomaticGear
        {
            get { return _automaticGear; }
            set { _automaticGear = value; _gearHandler.AutomaticGear = value; }
        }

        private bool _isTemporalMode;
        public bool IsTemporalMode
        {
            get { return _isTemporalMode; }
            set { _isTemporalMode = value; _gearHandler.IsTemporalMode = value; }
        }

        private bool _isStartPositionKey;
        public bool IsStartPositionKey
        {
            get { return _isStartPositionKey; }
            set { _isStartPositionKey = value; _gearHandler.IsStartPositionKey = value; }
        }

        /// <summary>
        /// The new keyword hides the base property. Assignments made through this class reach
        /// _gearHandler, but code that sets it through the base type updates only the base value.
        /// </summary>
        public new bool IsEngineRunning
        {
            get { return base.IsEngineRunning; }
            set { base.IsEngineRunning = value; _gearHandler.IsEngineRunning = value; }
        }

        /// <summary>
        /// The handler is built with whatever _userVehicleHelper holds at this moment. That is null
        /// if OnServiceReady has not run yet, and OnServiceReady later replaces the handler.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gear)descriptor;
            base.InitializeComponent(screen, descriptor);

            _vehicleService.SubscribeVehicleReady(OnServiceReady);
            
            _gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);

            Initialized = true;
        }

        private void OnServiceReady()
        {
            _userVehicleHelper = _vehicleService.RemoteStaticInfo;
            // If this runs before InitializeComponent has built a handler, only the info is
            // stored, and the constructor there picks it up. Otherwise the handler is rebuilt and
            // every stored value is replayed through the setters before SetGear, so the new
            // handler's first draw already sees the full state.
            if (_gearHandler == null)
            {
                return;
            }
            _gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);
            IsAutomatic = _isAutomatic;
            IsManual = _isManual;
            IsPreselectedGear = _isPreselectedGear;
            IsGearboxShifting = _isGearboxShifting;
            Gear = _gear;
            GearInSecuencial = _gearInSecuencial;
            AutomaticGear = _automaticGear;
            IsTemporalMode = _isTemporalMode;
            IsStartPositionKey = _isStartPositionKey;
            IsEngineRunning = base.IsEngineRunning;
            _gearHandler.SetGear();
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Each Set call stores a reading and redraws, so SetGear runs seven times here.
            // AutomaticGear gets 3 as the default passed to GetValue. Temporal mode is stored
            // without a redraw.
            SetManual(this.GetValue(TelemetryId.IsManual, false));
            SetAutomatic(this.GetValue(TelemetryId.IsAutomatic, false));
            SetGear(this.GetValue(TelemetryId.GearShift, 0));
            SetGearInSecuencial(this.GetValue(TelemetryId.GearInSecuencial, 0));
            SetPreselectedGear(this.GetValue(TelemetryId.IsPreselectedGear, false));
            SetAutomaticGear(this.GetValue(TelemetryId.AutomaticGear, 3));
            SetGearboxShifting(this.GetValue(TelemetryId.IsGearboxShifting, false));
            OnTemporalMode(this.GetValue(TelemetryId.IsTemporalMode, false));
        }

        private void SetManual(bool value)
        {
            IsManual = value;
            _gearHandler.SetGear();
        }

        private void SetAutomatic(bool value)
        {
            IsAutomatic = value;
            _gearHandler.SetGear();
        }

        private void SetGear(int value)
        {
            Gear = value;
            _gearHandler.SetGear();
        }

        private void SetGearInSecuencial(int value)
        {
            GearInSecuencial = value;
            _gearHandler.SetGear();
        }

        private void SetPreselectedGear(bool value)
        {
            IsPreselectedGear = value;
            _gearHandler.SetGear();
        }

        private void SetAutomaticGear(int value)
        {
            AutomaticGear = value;
            _gearHandler.SetGear();
        }

        private void SetGearboxShifting(bool value)
        {
            IsGearboxShifting = value;
            _gearHandler.SetGear();
        }

        private void OnTemporalMode(bool value)
        {
            // Unlike the other setters, this does not call SetGear, so a temporal-mode change
            // appears only at the next redraw.
            IsTemporalMode = value;
        }

        protected override void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            // Key 0 or 1 with the engine off marks the start position, and key -1 clears it. Any
            // other case keeps the previous value; for example, key 1 with the engine running
            // leaves it unchanged. The display redraws either way.
            if ((keyState == 0 || keyState == 1) && !IsEngineRunning)
            {
                IsStartPositionKey = true;
            }
            else if (keyState == -1)
            {
                IsStartPositionKey = false;
            }
            _gearHandler.SetGear();
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            // This assigns through the hiding property, so _gearHandler receives the new engine
            // state before the redraw.
            IsEngineRunning = isEngineRunning;
            _gearHandler.SetGear();
        }


        #region DataBusObject Change

        protected override void Update()
        {
            base.Update();

            float value;
            // Each reading is compared with its stored copy, so SetGear runs only for fields that
            // changed this frame, at most once per field.
            if (_telemetryService.TryGetValue(TelemetryId.IsManual, out value))
            {
                // Boolean ids count as true only at exactly 1, so 0.5 or 2 read as false. Integer
                // ids are truncated by the cast, so 2.7 becomes 2.
                bool newValue = (value == 1) ? true : false;
                if (IsManual != newValue)
                {
                    SetManual(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.IsAutomatic, out value))
            {
                bool newValue = (value == 1) ? true : false;
                if (IsAutomatic != newValue)
                {
                    SetAutomatic(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.GearShift, out value))
            {
                int newValue = (int)value;
                if (Gear != newValue)
                {
                    SetGear(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.GearInSecuencial, out value))
            {
                int newValue = (int)value;
                if (GearInSecuencial != newValue)
                {
                    SetGearInSecuencial(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.IsPreselectedGear, out value))
            {
                bool newValue = (value == 1) ? true : false;
                if (IsPreselectedGear != newValue)
                {
                    SetPreselectedGear(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.AutomaticGear, out value))
            {
                int newValue = (int)value;
                if (AutomaticGear != newValue)
                {
                    SetAutomaticGear(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.IsGearboxShifting, out value))
            {
                bool newValue = (value == 1) ? true : false;
                if (IsGearboxShifting != newValue)
                {
                    SetGearboxShifting(newValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.IsTemporalMode, out value))
            {
                bool newValue = (value == 1) ? true : false;
                if (IsTemporalMode != newValue)
                {
                    // Temporal mode is set directly, as in OnTemporalMode, so this change triggers
                    // no redraw.
                    IsTemporalMode = newValue;
                }
            }
        }
        #endregion DataBusObject Change
    }
}
