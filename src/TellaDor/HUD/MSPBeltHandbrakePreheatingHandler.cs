/*
 * Shows the seat belt, handbrake and preheating icons. Handbrake and preheating follow bus keys
 * through the base sprite dictionary and are optional in the descriptor. The belt follows an input
 * button read through the injected input service. Ignition key changes run a two-second all-on
 * lamp test. Outside that test, icons show only when the engine runs or the key is 0; otherwise
 * they are hidden.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD {
    public class MSPBeltHandbrakePreheatingHandler : GenericPanelHandler {
        /// <summary>
        /// Zenject injects the input service, which is used to read and subscribe to the belt
        /// button.
        /// </summary>
        [Inject]
        private IInputService inputService;

        /// <summary>
        /// Current belt icon state: true when the belt button is not held, because the button value
        /// is inverted. DisplayIndicators uses it after the lamp test.
        /// </summary>
        private bool initialStateBelt;

        private HDES_MSP_BeltHandbrakePreheating _descBeltHandbrakePreheating;
        /// <summary>
        /// Input action id passed to the input service for the belt button.
        /// </summary>
        private const int actionBelt = 32;
        /// <summary>
        /// Protected so subclasses can read it; IsEngineRunning is virtual and sets it.
        /// </summary>
        protected bool _isEngineRunning;
        private bool _isInitialAnimation;
        private int _keyState = -1;

        /// <summary>
        /// Zenject calls this after injection. If the input service is not ready yet, the belt
        /// state is read in the OnServiceReady callback instead of immediately.
        /// </summary>
        [Inject]
        private void Initialization() {
            if (!inputService.IsServiceReady) {
                inputService.OnServiceReady += service =>
                    initialStateBelt = !inputService.GetButton(actionBelt);
            }

            else {
                initialStateBelt = !inputService.GetButton(actionBelt);
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descBeltHandbrakePreheating = base.GetComponent<HDES_MSP_BeltHandbrakePreheating>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Handbrake and preheating are registered only when their icons exist; SubscribeToBus and
        /// UnsubscribeToBus use the same null checks, so the sprites lookup in ApplyOnPanel always
        /// finds the key.
        /// </summary>
        protected override void InitDict() {
            base.InitDict();

            if (_descBeltHandbrakePreheating.Handbrake != null) {
                AddSprite(DataBusKey.HandBrake, _descBeltHandbrakePreheating.Handbrake);
            }
            if (_descBeltHandbrakePreheating.Preheating != null) {
                AddSprite(DataBusKey.MotorPreheating, _descBeltHandbrakePreheating.Preheating);
            }
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));

            if (_descBeltHandbrakePreheating.Handbrake != null) {
                databus.SubscribeOnChangeValue(DataBusKey.HandBrake, new System.Action<DataBusObject>(ApplyOnPanel));
            }
            if (_descBeltHandbrakePreheating.Preheating != null) {
                databus.SubscribeOnChangeValue(DataBusKey.MotorPreheating, new System.Action<DataBusObject>(ApplyOnPanel));
            }

            // The belt button is watched for both press and release, so the icon follows it in
            // both directions.
            inputService.SubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.SubscribeButtonReleased(BeltEvent, actionBelt);

        }

        /// <summary>
        /// Mirrors SubscribeToBus, including the null checks and both belt button handlers.
        /// </summary>
        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));

            if (_descBeltHandbrakePreheating.Handbrake != null) {
                databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, new System.Action<DataBusObject>(ApplyOnPanel));
            }
            if (_descBeltHandbrakePreheating.Preheating != null) {
                databus.UnsubscribeOnChangeValue(DataBusKey.MotorPreheating, new System.Action<DataBusObject>(ApplyOnPanel));
            }

            inputService.UnsubscribeButtonPressed(BeltEvent, actionBelt);
            inputService.UnsubscribeButtonReleased(BeltEvent, actionBelt);
        }

        protected override void SetInitialValues() {
            base.SetInitialValues();

            ForceDisplayIndicators(false);
        }
        /// <summary>
        /// Passes the value to the base panel only with power present and no lamp test running; in
        /// every other case the key's icons are hidden.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject) {

            if ((_isEngineRunning) || ((_keyState == 0) && !_isEngineRunning)) {
                if (!_isInitialAnimation) {
                    base.ApplyOnPanel(dataBusObject);
                    return;
                }
            }
            foreach (var img in sprites[dataBusObject.Id])
            {
                SetActive(img, false);
            }
        }

        /// <summary>
        /// After the lamp test, sets the optional icons from their bus keys, with state as the
        /// innermost fallback, and sets the belt from the stored belt state.
        /// </summary>
        private void DisplayIndicators(bool state) {

            if (_descBeltHandbrakePreheating.Handbrake != null) {
                SetActive(_descBeltHandbrakePreheating.Handbrake, GetValue(DataBusKey.HandBrake,
                    GetValue(DataBusKey.HandBrake, state)));
            }
            if (_descBeltHandbrakePreheating.Preheating != null) {
                SetActive(_descBeltHandbrakePreheating.Preheating, GetValue(DataBusKey.MotorPreheating,
                    GetValue(DataBusKey.MotorPreheating, state)));
            }
            SetActive(_descBeltHandbrakePreheating.Belt, initialStateBelt);
        }

        /// <summary>
        /// The belt icon is required here, while handbrake and preheating are toggled only when
        /// assigned.
        /// </summary>
        private void ForceDisplayIndicators(bool state) {
            if (_descBeltHandbrakePreheating.Handbrake != null) {
                SetActive(_descBeltHandbrakePreheating.Handbrake, state);
            }
            SetActive(_descBeltHandbrakePreheating.Belt, state);
            if (_descBeltHandbrakePreheating.Preheating != null) {
                SetActive(_descBeltHandbrakePreheating.Preheating, state);
            }
        }

        /// <summary>
        /// Stores the inverted button state first, so DisplayIndicators after a lamp test matches
        /// the button even if the icon was hidden when it changed.
        /// </summary>
        private void BeltEvent(InputEventData inputEventData) {
            initialStateBelt = !inputService.GetButton(inputEventData.GetActionId());
            if ((_isEngineRunning) || ((_keyState == 0) && !_isEngineRunning)) {
                if (!_isInitialAnimation) {
                     SetActive(_descBeltHandbrakePreheating.Belt, !inputService.GetButton(inputEventData.GetActionId()));
                     return;
                }
            }
            SetActive(_descBeltHandbrakePreheating.Belt, false);
        }

        /// <summary>
        /// Leaving -1 starts the lamp test; returning to -1 hides all icons, stops the test and
        /// clears the flag.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject) {
            if (_keyState == -1) {
                _keyState = (int)dataBusObject.Value;
                if (_keyState != -1) {
                    StartCoroutine(nameof(InitialAnimation), 2.0f);
                }
            }
            else {
                if (_keyState != -1) {
                    _keyState = (int)dataBusObject.Value;
                    if (_keyState == -1) {
                        ForceDisplayIndicators(false);
                        StopCoroutine(nameof(InitialAnimation));
                        _isInitialAnimation = false;
                    }
                }

            }
        }

        /// <summary>
        /// DisplayIndicators runs before the flag is cleared; it sets icons directly and does not
        /// check the flag.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds) {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }

        protected virtual void IsEngineRunning(DataBusObject dataBusObject) {
            _isEngineRunning = (bool)dataBusObject.Value;
        }
    }
}
