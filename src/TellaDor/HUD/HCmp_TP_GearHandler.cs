/*
 * Shows the gearbox state on the HUD. The panel handler takes transmission, gear, ignition and
 * engine values from the data bus and mirrors each one into a TP_GearHandler, which draws the big
 * and little gear texts, the arrow images and the mode letter. Each mirrored property is written
 * to both objects, and the handler reads only its own copies when SetGear redraws. Gear, ignition
 * and engine changes redraw at once, while transmission flags take effect at the next redraw. The
 * blinks for a preselected gear and for temporal mode run as coroutines through the coroutine
 * service, started and stopped by SetGear.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using VehicleDynamics;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_TP_GearHandler : GenericPanelHandler
    {
        #region Fields
        private HDES_TP_Gear _descriptor;
        private TP_GearHandler _gearHandler;
        private UserVehicleHelper _userVehicleHelper;
        private bool _isAutomatic;
        private bool _isManual;
        private bool _isPreselectedGear;
        private bool _isGearboxShifting;
        private int _gear;
        private int _gearInSecuencial;
        private int _automaticGear;

        private bool _isTemporalMode;
        private bool _isStartPositionKey;
        #endregion

        #region Properties
        /// <summary>
        /// Each property setter below stores the value and copies it into _gearHandler, so
        /// _gearHandler must exist before any of them is assigned.
        /// </summary>
        public bool IsAutomatic
        {
            get 
            {
                return _isAutomatic;
            }
            set 
            {
                _isAutomatic = value;
                _gearHandler.IsAutomatic = value;
            }
        }
        public bool IsManual
        {
            get {
                return _isManual;
            }
            set 
            {
                _isManual = value;
                _gearHandler.IsManual = value;
            }
        }
        public bool IsPreselectedGear
        {
            get 
            {
                return _isPreselectedGear;
            }
            set 
            {
                _isPreselectedGear = value;
                _gearHandler.IsPreselectedGear = value;
            }
        }
        public bool IsGearboxShifting 
        {
            get 
            {
                return _isGearboxShifting;
            }
            set 
            {
                _isGearboxShifting = value;
                _gearHandler.IsGearboxShifting = value;
            }
        }
        public int Gear 
        {
            get 
            {
                return _gear;
            }
            set 
            {
                _gear = value;
                _gearHandler.Gear = value;
            }
        }
        public int GearInSecuencial 
        {
            get 
            {
                return _gearInSecuencial;
            }
            set 
            {
                _gearInSecuencial = value;
                _gearHandler.GearInSecuencial = value;
            }
        }
        public int AutomaticGear 
        {
            get 
            {
                return _automaticGear;
            }
            set 
            {
                _automaticGear = value;
                _gearHandler.AutomaticGear = value;
            }
        }
        public bool IsTemporalMode
        {
            get
            {
                return _isTemporalMode;
            }
            set
            {
                _isTemporalMode = value;
                _gearHandler.IsTemporalMode = value;
            }
        }

        public bool IsStartPositionKey
        {
            get
            {
                return _isStartPositionKey;
            }

            set
            {
                _isStartPositionKey = value;
                _gearHandler.IsStartPositionKey = value;
            }
        }

        /// <summary>
        /// Overridden so that engine state stored in the base class is also copied into the
        /// handler.
        /// </summary>
        protected override bool IsEngineRunning 
        {
            get 
            {
                return base.IsEngineRunning;
            }
            set 
            {
                base.IsEngineRunning = value;
                _gearHandler.IsEngineRunning = value;
            }
        }
        #endregion

        #region GenericPanelHandler
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gear)descriptor;
            base.InitializeComponent(screen, descriptor);
            vehicleService.SubscribeVehicleReady(OnServiceReady);
            _gearHandler = new TP_GearHandler(_descriptor, _userVehicleHelper, coroutineService);
            Initialized = true;
        }

        private void OnServiceReady()
        {
            _userVehicleHelper = vehicleService.StaticInfo;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            // Each value is read from the bus with a default (AutomaticGear defaults to 3) and
            // passed through the same handlers the subscriptions use; each SetGear call redraws
            // the display.
            SetTransmision(new DataBusObject(DataBusKey.IsManual, GetValue<bool>(DataBusKey.IsManual, false)));
            SetTransmision(new DataBusObject(DataBusKey.IsAutomatic, GetValue<bool>(DataBusKey.IsAutomatic, false)));
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue<int>(DataBusKey.Gear, 0)));
            SetGear(new DataBusObject(DataBusKey.GearInSecuencial, GetValue<int>(DataBusKey.GearInSecuencial, 0)));
            SetPreselectedGear(new DataBusObject(DataBusKey.IsPreselectedGear, GetValue<bool>(DataBusKey.IsPreselectedGear, false)));
            SetGear(new DataBusObject(DataBusKey.AutomaticGear, GetValue<int>(DataBusKey.AutomaticGear, 3)));
            // IsGearboxShifting is a bool but goes through SetGear, which picks the target field
            // by the object's Id.
            SetGear(new DataBusObject(DataBusKey.IsGearboxShifting, GetValue<bool>(DataBusKey.IsGearboxShifting, false)));
            OnTemporalMode(new DataBusObject(DataBusKey.IsTemporalMode, GetValue<bool>(DataBusKey.IsTemporalMode, false)));
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmision);
            databus.SubscribeOnChangeValue(DataBusKey.IsManual, SetTransmision);
            databus.SubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
            databus.SubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
        }

        private void OnTemporalMode(DataBusObject obj)
        {
            IsTemporalMode = (bool)obj.Value;
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, SetTransmision);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsManual, SetTransmision);
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.GearInSecuencial, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsPreselectedGear, SetPreselectedGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsGearboxShifting, SetGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsTemporalMode, OnTemporalMode);
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Key states 0 and 1 mark the start position only while the engine is off, -1 clears
            // it, and any other value leaves it unchanged; the display is redrawn in every case.
            int keyState = (int)dataBusObject.Value;

            if (keyState == 0 ||
                keyState == 1)
            {
                if (!IsEngineRunning)
                {
                    IsStartPositionKey = true;
                }
            }
            else if (keyState == -1)
            {
                IsStartPositionKey = false;
            }

            _gearHandler.SetGear();
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            _gearHandler.SetGear();
        }
        #endregion
        #region Transmission
        private void SetPreselectedGear(DataBusObject data)
        {
            // Objects with any other Id leave the current value in place.
            IsPreselectedGear = data.Id.Equals(DataBusKey.IsPreselectedGear) ? (bool)data.Value : IsPreselectedGear;
        }

        private void SetGear(DataBusObject data)
        {
            // Only the property whose key matches data.Id takes data.Value, and the others are
            // reassigned their own value. For example, Id GearInSecuencial with value 5 sets
            // GearInSecuencial to 5, leaves Gear, AutomaticGear and IsGearboxShifting unchanged,
            // then redraws.
            Gear = data.Id.Equals(DataBusKey.Gear) ? (int)data.Value : Gear;
            GearInSecuencial = data.Id.Equals(DataBusKey.GearInSecuencial) ? (int)data.Value : GearInSecuencial;
            AutomaticGear = data.Id.Equals(DataBusKey.AutomaticGear) ? (int)data.Value : AutomaticGear;
            IsGearboxShifting = data.Id.Equals(DataBusKey.IsGearboxShifting) ? (bool)data.Value : IsGearboxShifting;

            _gearHandler.SetGear();
        }

        private void SetTransmision(DataBusObject data)
        {
            // Updates the flags only, with no redraw here, so a new transmission type shows at the
            // next SetGear call.
            IsAutomatic = data.Id.Equals(DataBusKey.IsAutomatic) ? (bool)data.Value : IsAutomatic;
            IsManual = data.Id.Equals(DataBusKey.IsManual) ? (bool)data.Value : IsManual;
        }
        #endregion
    }

    #region TP_GearHandler
    public class TP_GearHandler
    {
        #region Fields
        private readonly HDES_TP_Gear _descriptor;
        private readonly UserVehicleHelper _userVehicleHelper;
        private readonly ICoroutineService _coroutineService;

        /// <summary>
        /// Handles returned by the coroutine service, kept so the blinks can be stopped;
        /// _isFlickering tells whether the preselect blink is running.
        /// </summary>
        private IEnumerator<float> flickerCoroutine, gearModeCoroutine;
        private bool _isFlickering;
        #endregion

        #region Constructor
        public TP_GearHandler(HDES_TP_Gear descriptor, UserVehicleHelper userVehicleHelper, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _userVehicleHelper = userVehicleHelper;
            _coroutineService = coroutineService;
        }
        #endregion

        public bool IsAutomatic { get; set; }
        public bool IsManual { get; set; }
        public bool IsPreselectedGear { get; set; }
        public bool IsGearboxShifting { get; set; }
        public int Gear { get; set; }
        public int GearInSecuencial { get; set; }
        public int AutomaticGear { get; set; }
        public bool IsTemporalMode { get; set; }
        public bool IsStartPositionKey { get; set; }
        public bool IsEngineRunning { get; set; }

        #region Gear
        /// <summary>
        /// Picks one of four displays. With the engine off and the key out of the start position,
        /// everything is blanked and the blinks stop. Automatic shows mode A with the gear name in
        /// the big slot and the number in the little slot. Manual shows mode M with the number in
        /// the big slot and blinks the little slot while a gear is preselected. Any other state
        /// blanks both slots.
        /// </summary>
        public void SetGear()
        {
            // Start or Engine On Gear rule
            if (!IsEngineRunning && !IsStartPositionKey)
            {
                if(_isFlickering)
                {
                    _coroutineService.StopCoroutine(this, flickerCoroutine);
                    _isFlickering = false;
                }
                // The temporal-mode blink is stopped here only while temporal mode is on;
                // otherwise GearModeFlicker ends by itself.
                if (IsTemporalMode && ObjectUtil.IsNotNull(gearModeCoroutine))
                {
                   _coroutineService.StopCoroutine(this, gearModeCoroutine);
                }
                ShutOffGear(_descriptor.BigGears);
                ShutOffGear(_descriptor.LittleGears);
                if (ObjectUtil.IsNotNull(_descriptor.Mode))
                {
                    _descriptor.Mode.text = "";
                }
                return;
            }
            if(IsAutomatic)
            {
                if (_isFlickering)
                {
                    _coroutineService.StopCoroutine(this, flickerCoroutine);
                    _isFlickering = false;
                }
                if (ObjectUtil.IsNotNull(_descriptor.Mode))
                {
                    _descriptor.Mode.text = "A";
                }
                // While the gearbox is shifting, the gear texts keep their last values and only
                // the mode letter and blink state change.
                if (!IsGearboxShifting)
                {
                    SetAutomaticGear(_descriptor.BigGears);
                    SetGear(_descriptor.LittleGears);
                }
            }
            else if(IsManual)
            {
                if(IsPreselectedGear)
                {
                    // Guarded so that repeated redraws while preselected do not start a second
                    // blink; _isFlickering is set inside Flicker itself.
                    if(!_isFlickering)
                    {
                        flickerCoroutine = _coroutineService.StartCoroutine(this, Flicker(.5f));
                    }
                }
                else
                {
                    if (_isFlickering)
                    {
                        _coroutineService.StopCoroutine(this, flickerCoroutine);
                        _isFlickering = false;
                    }
                    ShutOffGear(_descriptor.LittleGears);
                }
                
                if(!IsGearboxShifting)
                {
                    SetGear(_descriptor.BigGears);
                }
                if (ObjectUtil.IsNotNull(_descriptor.Mode))
                {
                    _descriptor.Mode.text = "M";
                }
            }
            else
            {
                if (_isFlickering)
                {
                    _coroutineService.StopCoroutine(this, flickerCoroutine);
                    _isFlickering = false;
                }
                ShutOffGear(_descriptor.BigGears);
                ShutOffGear(_descriptor.LittleGears);
                if (ObjectUtil.IsNotNull(_descriptor.Mode))
                {
                    _descriptor.Mode.text = "";
                }
            }
        }

        /// <summary>
        /// Hides the given slot's arrows, but writes the gear name to BigGears whichever slot is
        /// passed.
        /// </summary>
        public void SetAutomaticGear(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow))
            {
                SetActive(ledGear.ShortGearArrow, false);
            }
            if (ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                SetActive(ledGear.LongGearArrow, false);
            }
            if (ObjectUtil.IsNotNull(_descriptor.BigGears.Gear))
            {
                // In temporal mode the blink is restarted on every call, so its on/off phase
                // begins again by showing the name.
                if (IsTemporalMode)
                {
                    if (ObjectUtil.IsNotNull(gearModeCoroutine))
                    {
                        _coroutineService.StopCoroutine(this, gearModeCoroutine);
                    }
                    gearModeCoroutine = _coroutineService.StartCoroutine(this, GearModeFlicker(0.5f));
                }
                else
                {
                    // The text is the enum name of AutomaticGear cast to GearboxAutomaticGear.
                    _descriptor.BigGears.Gear.text = ((GearboxAutomaticGear)AutomaticGear).ToString();
                }
            }
        }

        public void SetGear(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            if (ObjectUtil.IsNull(ledGear.Gear))
            {
                return;
            }

            // Raw gears are grouped by HudData.multiplier: each displayed gear number covers
            // multiplier consecutive values, which the short and long arrows tell apart.
            int multiplier = _userVehicleHelper.HudData.multiplier;

            // With multiplier 2, Gear 3 gives 3 % 2 == 1, so isEven is true, shortGear is (3+1)/2
            // = 2 and the short arrow lights. Gear 4 gives 0, so isEven is false, shortGear is 4/2
            // = 2 and the long arrow lights. With multiplier 1, isEven is always false and
            // shortGear equals Gear.
            bool isEven = System.Math.Abs(Gear) % multiplier == 1;

            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow) && ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                if(multiplier == 1)
                {
                    SetActive(ledGear.ShortGearArrow, false);
                    SetActive(ledGear.LongGearArrow, false);
                }
                else
                {
                    // Both arrows stay off for neutral and reverse, since each needs Gear above 0.
                    SetActive(ledGear.ShortGearArrow, isEven && Gear != 0 && Gear >= 0);
                    SetActive(ledGear.LongGearArrow, !isEven && Gear != 0 && Gear >= 0);
                }
            }

            int shortGear = (isEven ? Gear + 1 : Gear) / multiplier;

            // In automatic mode a negative gear leaves the text blank; in all other cases reverse
            // shows R.
            if(!IsAutomatic || Gear >= 0)
            {
                // With the logear flag, raw gears 1 and 2 show L and higher gears show one less
                // than shortGear (multiplier 2 and Gear 3 show 1). Without the flag, neutral shows
                // shortGear, which is 0.
                if (_userVehicleHelper.HudData.logear)
                {
                    if (Gear == 0)
                    {
                        ledGear.Gear.text = "0";
                    }
                    else if (Gear < 0)
                    {
                        ledGear.Gear.text = "R";
                    }
                    else
                    {
                        ledGear.Gear.text = Gear == 1 || Gear == 2 ? "L" : (shortGear - 1).ToString();
                    }
                }
                else
                {
                    ledGear.Gear.text = Gear < 0 ? "R" : shortGear.ToString();
                }
            }
            else
            {
                ledGear.Gear.text = "";
            }
        }

        /// <summary>
        /// Blanks a slot: any arrows present are hidden and any gear text is emptied.
        /// </summary>
        private void ShutOffGear(AbstractHComponentDescriptor.LedGearText ledGear)
        {
            if (ObjectUtil.IsNotNull(ledGear.ShortGearArrow))
            {
                SetActive(ledGear.ShortGearArrow, false);
            }
            if (ObjectUtil.IsNotNull(ledGear.LongGearArrow))
            {
                SetActive(ledGear.LongGearArrow, false);
            }
            if (ObjectUtil.IsNotNull(ledGear.Gear))
            {
                ledGear.Gear.text = "";
            }
        }

        /// <summary>
        /// Alternates the little slot between the gear and blank every `seconds`, a one-second
        /// cycle at 0.5, until stopped through flickerCoroutine. Once preselection is off, the on
        /// half draws nothing, so the slot stays blank.
        /// </summary>
        IEnumerator<float> Flicker(float seconds)
        {
            // Set inside the coroutine rather than by SetGear, so the flag is true once the blink
            // has begun running.
            _isFlickering = true;
            while (true)
            {
                if (IsPreselectedGear)
                {
                    SetGear(_descriptor.LittleGears);
                }
                yield return CoroutineUtils.WaitForSeconds(seconds); 
                ShutOffGear(_descriptor.LittleGears);
                yield return CoroutineUtils.WaitForSeconds(seconds);
            }
        }

        /// <summary>
        /// Alternates the big slot between the automatic gear name and blank. IsTemporalMode is
        /// checked before each half, and the loop ends by itself once it is false, leaving
        /// whichever text it wrote last.
        /// </summary>
        IEnumerator<float> GearModeFlicker(float seconds)
        {
            while (true)
            {
                if(IsTemporalMode)
                {
                    _descriptor.BigGears.Gear.text = ((GearboxAutomaticGear)AutomaticGear).ToString();
                    yield return CoroutineUtils.WaitForSeconds(seconds);
                }
                else
                {
                    yield break;
                }

                if (IsTemporalMode)
                {
                    _descriptor.BigGears.Gear.text = "";
                    yield return CoroutineUtils.WaitForSeconds(seconds);
                }
                else
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Shows or hides by alpha alone: the image stays enabled, its alpha is set to 1 or 0, and
        /// the other color channels are unchanged.
        /// </summary>
        public void SetActive(UnityEngine.UI.Image sprite, bool set)
        {
            Color sp = sprite.color;
            sp.a = (set) ? 1 : 0;
            sprite.color = sp;
        }


        #endregion
    }
    #endregion
}
