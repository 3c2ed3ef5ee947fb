/*
 * Drives the warning-lamp panel from data-bus values (hand brake, warning lights, engine, ignition
 * key) and from four input-service buttons (belt, turtle mode, low gas, rotatory). Button states
 * are read once on injection and then updated by press and release events. While the panel is
 * gated off, they are only cached in the initialState fields, and DisplayIndicators shows the
 * cached values once it redraws. The key-start animation lights every lamp for two seconds, and
 * its handle is kept so an engine stop can cancel it. Any engine stop blanks all lamps, whatever
 * the key state.
 */
using System.Collections.Generic;
using DataBus;
using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_LP_LightIndicators : GenericPanelHandler
    {
        [Inject] private IInputService inputService;

        private bool _isEngineRunning;

        /// <summary>
        /// Cached button states that DisplayIndicators shows. The belt is stored negated, so true
        /// means the belt button is not held.
        /// </summary>
        private bool initialStateBelt;
        private bool initialStateTurtle;
        private bool initialStateFootSwitch;
        private bool initialStateRotatory;
        /// <summary>
        /// Action ids passed to the input service for GetButton and for the press and release
        /// subscriptions.
        /// </summary>
        private const int actionBelt = 32;
        private const int actionLowGas = 309;
        private const int actionTurtleMode = 317;
        private const int actionRotatory = 447;

        /// <summary>
        /// Starts at -1, so with the engine off, button events are cached instead of shown until
        /// the key reaches 0 or the engine starts.
        /// </summary>
        private int _keyState = -1;

        private HDES_LP_LightIndicators _descLightIndicators;

        /// <summary>
        /// Handle of the latest key-start animation; IsEngineRunning uses it to stop the animation.
        /// </summary>
        private IEnumerator<float> coroutine;

        /// <summary>
        /// Zenject calls [Inject] methods after field injection, so inputService is set here. If
        /// the service is not ready, four handlers are queued on OnServiceReady to read the buttons
        /// later; otherwise the buttons are read at once.
        /// </summary>
        [Inject]
        private void Initialization()
        {
            if (!inputService.IsServiceReady)
            {
                inputService.OnServiceReady += service => initialStateBelt = !inputService.GetButton(actionBelt);
                inputService.OnServiceReady +=
                    service => initialStateTurtle = inputService.GetButton(actionTurtleMode);
                inputService.OnServiceReady += service => initialStateFootSwitch = inputService.GetButton(actionLowGas);
                inputService.OnServiceReady += service => initialStateRotatory = inputService.GetButton(actionRotatory); 
            }
            else
            {
                initialStateBelt = !inputService.GetButton(actionBelt);
                initialStateTurtle = inputService.GetButton(actionTurtleMode);
                initialStateFootSwitch = inputService.GetButton(actionLowGas);
                initialStateRotatory = inputService.GetButton(actionRotatory); 
            }
        }

        /// <summary>
        /// Reads _descLightIndicators, which InitializeComponent assigns before calling the base.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.HandBrake, _descLightIndicators.ParkingBreak);
            AddSprite(DataBusKey.WarningLights, _descLightIndicators.Warning);
            AddSprite(DataBusKey.MotorPreheating, _descLightIndicators.MotorFailure);
            AddSprite(DataBusKey.Heat, _descLightIndicators.HighTemperature);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLightIndicators = GetComponent<HDES_LP_LightIndicators>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Press and release both go to one handler, which reads the current button state instead
        /// of relying on which edge fired.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            inputService.SubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.SubscribeButtonReleased(BeltEvent, actionBelt);
            inputService.SubscribeButtonPressed(TurtleEvent, actionTurtleMode);
            inputService.SubscribeButtonReleased(TurtleEvent, actionTurtleMode);
            inputService.SubscribeButtonPressed(LowGasEvent, actionLowGas);
            inputService.SubscribeButtonReleased(LowGasEvent, actionLowGas);
            inputService.SubscribeButtonPressed(RotatoryEvent, actionRotatory);
            inputService.SubscribeButtonReleased(RotatoryEvent, actionRotatory);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        /// <summary>
        /// Mirrors SubscribeToBus with the same method groups and action ids, so each subscription
        /// is removed.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            inputService.UnsubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.UnsubscribeButtonReleased(BeltEvent, actionBelt);
            inputService.UnsubscribeButtonPressed(TurtleEvent, actionTurtleMode);
            inputService.UnsubscribeButtonReleased(TurtleEvent, actionTurtleMode);
            inputService.UnsubscribeButtonPressed(LowGasEvent, actionLowGas);
            inputService.UnsubscribeButtonReleased(LowGasEvent, actionLowGas);
            inputService.UnsubscribeButtonPressed(RotatoryEvent, actionRotatory);
            inputService.UnsubscribeButtonReleased(RotatoryEvent, actionRotatory);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        /// <summary>
        /// With _keyState at -1, IsEngineRunning(false) stops any animation and blanks the lamps,
        /// and ForceDisplayIndicators(false) then repeats the blank.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));

            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// A new key-0 event overwrites the stored handle with the newest animation.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState =(int)dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
            {
                coroutine = coroutineService.StartCoroutine(this, InitialAnimation(2.0f));
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        /// <summary>
        /// Stopping the animation on engine stop keeps it from calling DisplayIndicators after the
        /// wait and relighting lamps on a stopped engine. Engine start shows current values.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;

            if (_isEngineRunning == false)
            {
                coroutineService.StopCoroutine(this, coroutine);
                ForceDisplayIndicators(false);
            }
            else
            {
                DisplayIndicators(false);
            }
        }

        /// <summary>
        /// Parking brake, motor failure, high temperature and oil pressure read bus values through
        /// GetValue, with state as the second argument. The other four lamps show the cached button
        /// states, so they reflect buttons moved while the panel was gated off.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            SetActive(_descLightIndicators.ParkingBreak, GetValue(DataBusKey.HandBrake, state));
            SetActive(_descLightIndicators.Warning, initialStateRotatory);
            SetActive(_descLightIndicators.MotorFailure, GetValue(DataBusKey.Abs, state));
            SetActive(_descLightIndicators.HighTemperature, GetValue(DataBusKey.Heat, state));
            SetActive(_descLightIndicators.OilPressure, GetValue(DataBusKey.OilFailure, state));
            SetActive(_descLightIndicators.FootSwitchRequired, initialStateFootSwitch);
            SetActive(_descLightIndicators.SlowSpeedMode, initialStateTurtle);
            SetActive(_descLightIndicators.SeatBelt, initialStateBelt);
        }

        /// <summary>
        /// Sets all eight lamps to state and leaves the cached button states untouched.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLightIndicators.ParkingBreak, state);
            SetActive(_descLightIndicators.Warning, state);
            SetActive(_descLightIndicators.MotorFailure, state);
            SetActive(_descLightIndicators.HighTemperature, state);
            SetActive(_descLightIndicators.OilPressure, state);
            SetActive(_descLightIndicators.FootSwitchRequired, state);
            SetActive(_descLightIndicators.SlowSpeedMode, state);
            SetActive(_descLightIndicators.SeatBelt, state);
        }

        /// <summary>
        /// The gate reduces to _isEngineRunning || _keyState == 0. When open, the lamp follows the
        /// live button inverted, lit while the belt button is not held. When closed, the lamp is
        /// off and the inverted state is cached for DisplayIndicators.
        /// </summary>
        private void BeltEvent(InputEventData inputEventData)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                SetActive(_descLightIndicators.SeatBelt, !inputService.GetButton(inputEventData.GetActionId()));
            }
            else
            {
                SetActive(_descLightIndicators.SeatBelt, false);
                initialStateBelt = !inputService.GetButton(inputEventData.GetActionId());
            }
        }

        /// <summary>
        /// Same gate as BeltEvent without inversion: the lamp is lit while the turtle-mode button
        /// is held, or the state is cached when the gate is closed.
        /// </summary>
        private void TurtleEvent(InputEventData inputEventData)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                SetActive(_descLightIndicators.SlowSpeedMode, inputService.GetButton(inputEventData.GetActionId()));
            }
            else
            {
                SetActive(_descLightIndicators.SlowSpeedMode, false);
                initialStateTurtle = inputService.GetButton(inputEventData.GetActionId());
            }
        }

        /// <summary>
        /// Same pattern for the foot-switch lamp, driven by the low-gas button.
        /// </summary>
        private void LowGasEvent(InputEventData inputEventData)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                SetActive(_descLightIndicators.FootSwitchRequired, inputService.GetButton(inputEventData.GetActionId()));
            }
            else
            {
                SetActive(_descLightIndicators.FootSwitchRequired, false);
                initialStateFootSwitch = inputService.GetButton(inputEventData.GetActionId());
            }
        }
        
        /// <summary>
        /// Same pattern for the Warning lamp. That lamp is also registered under WarningLights in
        /// InitDict.
        /// </summary>
        private void RotatoryEvent(InputEventData inputEventData)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                SetActive(_descLightIndicators.Warning, inputService.GetButton(inputEventData.GetActionId()));
            }
            else
            {
                SetActive(_descLightIndicators.Warning, false);
                initialStateRotatory = inputService.GetButton(inputEventData.GetActionId());
            }
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown)
            {
                bool isBrokenDown = ((VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value).IsBrokenDown;
            }
        }
    }
}
