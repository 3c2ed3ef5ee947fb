/*
 * Drives a two-digit LED speedometer from the Velocity bus key. An ignition key change runs a
 * two-second lamp test with all segments lit, then draws the current speed. A speed is drawn only
 * when the key is 0 or 1 and no test is running. Starting the engine also redraws the speed from
 * the bus.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace TellaDor.HUD {
    public class LPVelocityHandler : GenericPanelHandler {
        private VehicleDynamics.IEngine engine;
        private HDES_LP_Velocity _descVelocity;

        private bool _isEngineRunning;

        private bool _isInitialAnimation;

        /// <summary>
        /// Last ignition key value, with -1 as off; only 0 and 1 allow speed to be drawn.
        /// </summary>
        private int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descVelocity = base.GetComponent<HDES_LP_Velocity>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, new System.Action<DataBusObject>(VelocityDisplayBehaviour));
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
        }

        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, new System.Action<DataBusObject>(VelocityDisplayBehaviour));
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
        }

        /// <summary>
        /// Starts with all digits and the km/h indicator dark.
        /// </summary>
        protected override void SetInitialValues() {
            base.SetInitialValues();
            EnableLed(false);
        }

        /// <summary>
        /// Leaving -1 starts the lamp test; returning to -1 darkens the display, stops the test and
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
                        EnableLed(false);
                        StopCoroutine(nameof(InitialAnimation));
                        _isInitialAnimation = false;
                    }
                }

            }

        }

        /// <summary>
        /// Clears the flag before redrawing, because VelocityDisplayBehaviour skips drawing while
        /// the test flag is set.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds) {
            _isInitialAnimation = true;
            EnableLed(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            VelocityDisplayBehaviour(new DataBusObject(DataBusKey.Velocity, GetValue(DataBusKey.Velocity, 0.0f)));
        }

        /// <summary>
        /// Formats the absolute speed with at least two digits and lights the matching unit and
        /// tens segments. For example, -7.6 becomes 7.6, which formats as "08", so the tens digit
        /// is 0 and the unit digit is 8.
        /// </summary>
        public void VelocityDisplayBehaviour(DataBusObject dataBusObject) {
            var vel = Mathf.Abs((float)dataBusObject.Value);
            int velocity;
            string velocity_str = vel.ToString("00");

            if (_keyState == 0 || _keyState == 1) {
                if (!_isInitialAnimation) {
                    for (int i = 0; i < _descVelocity.Velocimeter.NumbersUnit.Length; i++) {
                        // Index 1 of the string is the unit digit; each segment is lit only if its
                        // index equals that digit.
                        int.TryParse(velocity_str.Substring(1, 1), out velocity);
                        SetActive(_descVelocity.Velocimeter.NumbersUnit[i], i == velocity);
                    }

                    for (int i = 0; i < _descVelocity.Velocimeter.NumbersTen.Length; i++) {
                        // Index 0 of the string is the tens digit.
                        int.TryParse(velocity_str.Substring(0, 1), out velocity);
                        SetActive(_descVelocity.Velocimeter.NumbersTen[i], i == velocity);
                    }
                }
            }
        }

        /// <summary>
        /// The km/h indicator is optional in the descriptor, so it is toggled only when it is
        /// assigned.
        /// </summary>
        private void EnableLed(bool state) {
            for (int i = 0; i < _descVelocity.Velocimeter.NumbersUnit.Length; i++) {
                SetActive(_descVelocity.Velocimeter.NumbersUnit[i], state);
            }
            for (int i = 0; i < _descVelocity.Velocimeter.NumbersTen.Length; i++) {
                SetActive(_descVelocity.Velocimeter.NumbersTen[i], state);
            }
            if (_descVelocity.Velocimeter.KmhIndicator != null) {
                SetActive(_descVelocity.Velocimeter.KmhIndicator, state);
            }
        }

        /// <summary>
        /// When the engine starts, redraws the speed from the bus with a fallback of 0, so the
        /// display updates without waiting for a velocity change.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject) {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_isEngineRunning) {
                VelocityDisplayBehaviour(new DataBusObject(DataBusKey.Velocity, GetValue(DataBusKey.Velocity, 0.0f)));
            }
        }




    }
}
