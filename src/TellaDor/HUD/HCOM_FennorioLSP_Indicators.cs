/*
 * Drives the warning-light panel. The handbrake, turtle-mode and dead-man lamps follow their bus
 * values through the sprite map, collision infractions flash a lamp for one second, and breakdown
 * writes drive the warning, empty-battery and high-temperature lamps. When the engine starts,
 * InitialCheck lights the lamps for three seconds and then restores them from current bus values
 * and latched fault flags; ApplyOnPanel ignores changes while that check runs. Stopping the engine
 * forces the lamps off and cancels the check. Most lamp updates also require the stored ignition
 * state to differ from Off.
 */
using System.Collections.Generic;
using System.Collections;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using TellaDor.Kernel.ExtensionMethods;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using Zenject;

namespace TellaDor.HUD
{
    class HCOM_FennorioLSP_Indicators : GenericPanelHandler
    {
        #region Fields

        private IInputService _inputService;

        private bool _isEngineRunning;

        private bool _initialStateBelt;
        private bool _initialStateBattery;
        private bool _initialStateRotatory;

        private HDES_FennorioLSP_Indicators _descLightIndicators;

        /// <summary>
        /// Handle of the running InitialCheck, kept so that an engine stop can cancel it.
        /// </summary>
        IEnumerator<float> _coroutine;

        /// <summary>
        /// Number of breakdowns currently reported as broken down; the warning lamp stays lit while
        /// this is above zero.
        /// </summary>
        private int _failuresActive;

        #region Event Subscription Handlers

        private IInfractionService _collisionService;

        #endregion

        /// <summary>
        /// This flag and _highTemperature are latched from breakdown writes, so DisplayIndicators
        /// keeps those lamps on after the initial check.
        /// </summary>
        private bool _emptyBattery;
        /// <summary>
        /// Set for the duration of the initial check; ApplyOnPanel returns early while it is set,
        /// so bus changes do not overwrite the all-on display.
        /// </summary>
        private bool _initialChecking;
        private bool _highTemperature;
        IgnitionState _keyState = IgnitionState.Off;

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Zenject method injection supplies the input and infraction services before the component
        /// is used.
        /// </summary>
        [Inject]
        private void Construct(IInputService inputService, IInfractionService infractionService)
        {
            _inputService = inputService;
            _collisionService = infractionService;
        }

        protected override void InitDict()
        {
            base.InitDict();
            // Registers each lamp under its bus key, so ApplyOnPanel can find the images for a
            // changed id.
            AddSprite(DataBusKey.HandBrake, _descLightIndicators.ParkingBreak);
            AddSprite(DataBusKey.TurtleMode, _descLightIndicators.TurtleMode);
            AddSprite(DataBusKey.DeadmanPedal, _descLightIndicators.DeadMan);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLightIndicators = GetComponent<HDES_FennorioLSP_Indicators>();
            base.InitializeComponent(screen, descriptor);
        } 

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.DeadmanPedal, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            
            // Listens to every infraction; HandleCollision keeps only the collisions.
            _collisionService.SubscribeAnyInfraction(HandleCollision);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DeadmanPedal, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown); 
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);

            _collisionService.UnSubscribeAnyInfraction(HandleCollision);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }


        #endregion

        private void HandleCollision(InfractionEventData obj)
        {
            // Lights the collision lamp when the key is not Off, then a Unity coroutine hides it
            // again after one second.
            if (obj.Id == InfractionId.Collision)
            {
                SetActive(_descLightIndicators.Collision, _keyState != IgnitionState.Off);
                StartCoroutine(DelayedDisplayIcon(_descLightIndicators.Collision, false, 1f));
            }
        }

        private void HandleCollision(DataBusObject dataBusObject)
        {
            // Any positive float value counts as a collision.
            if ((float) dataBusObject.Value > 0)
            {
                SetActive(_descLightIndicators.Collision, _keyState != IgnitionState.Off);
                StartCoroutine(DelayedDisplayIcon(_descLightIndicators.Collision, false, 1f));
            }
        }

        private void HandleTurtleEvent(DataBusObject obj)
        {
            var turtle = (bool) obj.Value;
            SetActive(_descLightIndicators.TurtleMode, turtle && _keyState != IgnitionState.Off);
        }


        private void HandleIgnition(DataBusObject dataBusObject)
        {
            var val = (int) dataBusObject.Value;
            _keyState = (IgnitionState)val;
        }

        private IEnumerator<float> InitialCheck(float seconds)
        {
            // Reads the key state from the bus first, defaulting to Off, because
            // ForceDisplayIndicators tests it. This way the all-on display reflects the current
            // key even if no ignition change has been handled.
            _keyState = this.GetValue<VehicleDynamics.IgnitionState>(DataBusKey.IgnitionKey, VehicleDynamics.IgnitionState.Off);
            ForceDisplayIndicators(true);
            _initialChecking = true;
            // Waits the given seconds, three when called from IsEngineRunning, through the
            // coroutine service before restoring the real states.
            yield return CoroutineUtils.WaitForSeconds(seconds);
            // Restores the real states. For example, with the handbrake on and no faults, only the
            // parking-brake lamp stays lit after the three seconds.
            DisplayIndicators(false);
            _initialChecking = false;
        }

        private void DisplayIndicators(bool iconsenabled)
        {
            // iconsenabled is also the GetValue fallback for a key with no value, so passing false
            // leaves missing keys dark. This method does not test the key state.
            SetActive(_descLightIndicators.ParkingBreak, this.GetValue<bool>(DataBusKey.HandBrake, iconsenabled));
            SetActive(_descLightIndicators.TurtleMode, this.GetValue<bool>(DataBusKey.TurtleMode, iconsenabled));
            SetActive(_descLightIndicators.DeadMan, this.GetValue<bool>(DataBusKey.DeadmanPedal, iconsenabled));
            SetActive(_descLightIndicators.Collision, iconsenabled);
            // The warning, temperature and battery lamps stay on while their fault is active, even
            // when iconsenabled is false.
            SetActive(_descLightIndicators.Warning, iconsenabled || _failuresActive > 0);
            SetActive(_descLightIndicators.HighTemperature, iconsenabled || _highTemperature);   
            SetActive(_descLightIndicators.EmptyBattery, iconsenabled || _emptyBattery);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
            if (_isEngineRunning)
            {
                // Each engine start launches a fresh three-second check and keeps its handle.
                _coroutine = coroutineService.StartCoroutine(this, InitialCheck(3f));
            }
            else
            {
                // Forces the lamps off and cancels any check that is still waiting.
                ForceDisplayIndicators(false);
                coroutineService.StopCoroutine(this, _coroutine);
            }
        }

        private void ForceDisplayIndicators(bool state)
        {

            // All seven lamps take the same state, which is true only when state is true and the
            // key is not Off.
            bool ignitionEnabled = state && _keyState != IgnitionState.Off;
            
            SetActive(_descLightIndicators.ParkingBreak, ignitionEnabled);
            SetActive(_descLightIndicators.Warning, ignitionEnabled);
            SetActive(_descLightIndicators.HighTemperature, ignitionEnabled);
            SetActive(_descLightIndicators.TurtleMode, ignitionEnabled);
            SetActive(_descLightIndicators.Collision, ignitionEnabled);
            SetActive(_descLightIndicators.DeadMan, ignitionEnabled);
            SetActive(_descLightIndicators.BatteryLevel, ignitionEnabled);
        }

        #region Vehicle Breakdown

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // The value must be a Breakdown; a null value is ignored.
            var breakdown = (Breakdown)dataBusObject.Value;

            if (breakdown != null)
            {
                var isBrokenDown = breakdown.IsBrokenDown;

                // Each write reporting a breakdown increments the count and lights the warning if
                // the key is not Off, and each repair write decrements it. For example, two
                // failures give a count of 2. Repairing one leaves 1 with the lamp on, and
                // repairing the other gives 0 and turns the lamp off.
                if (isBrokenDown)
                {
                    
                    SetActive(_descLightIndicators.Warning, _keyState != IgnitionState.Off);
                    _failuresActive++;
                }
                else
                {
                    _failuresActive--;
                    // Clamps the count at zero, so extra repair writes cannot leave it negative.
                    if (_failuresActive <= 0)
                    {
                        SetActive(_descLightIndicators.Warning, false);
                        _failuresActive = 0;
                    }
                }
                    
                // Only these two fault ids have dedicated lamps. Their flags are also kept for
                // DisplayIndicators.
                switch (breakdown.Id)
                {
                    case (Id.EmptyBatteryFailure):
                        SetActive(_descLightIndicators.EmptyBattery, isBrokenDown);
                        _emptyBattery = isBrokenDown; 
                        break;

                    case Id.BatteryOverheating:
                        SetActive(_descLightIndicators.HighTemperature, isBrokenDown);
                        _highTemperature = isBrokenDown;
                        break;
                }
            }
        }
        
        #endregion
        
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Skips updates while the initial check controls the lamps.
            if (_initialChecking) return;
            
            foreach (var image in sprites[dataBusObject.Id])
            {   
                SetActive(image, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }
        }
        
        /// <summary>
        /// Runs as a Unity coroutine and applies the visibility once the delay has passed.
        /// </summary>
        private IEnumerator DelayedDisplayIcon(UnityEngine.UI.Image image, bool visible, float seconds)
        {
            yield return new UnityEngine.WaitForSeconds(seconds);
            SetActive(image, visible);
        }
    }
}
