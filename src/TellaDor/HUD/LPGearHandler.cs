/*
 * Shows the gearbox panel: the numbered gear, the automatic D/N/R selector and the
 * automatic/manual mode icons. Ignition key changes run a two-second lamp test that lights
 * everything. While the test runs or the key is -1, gear updates from the bus are ignored. When
 * the test finishes, DisplayIndicators redraws the panel from the current bus values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static VehiclePhysics.Gearbox;

namespace TellaDor.HUD {
    public class LPGearHandler : GenericPanelHandler {
        private HDES_LP_Gear _descGear;

        private bool _isEngineRunning;

        /// <summary>
        /// True during the lamp test; SetGear and SetAutomaticGear do nothing while it is set, so
        /// bus updates cannot overwrite the all-on display.
        /// </summary>
        private bool _isInitialAnimation;
        private bool _isContraRotating;

        /// <summary>
        /// Last ignition key value, -1 meaning off; gear updates are drawn only when it is not -1.
        /// </summary>
        private int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descGear = base.GetComponent<HDES_LP_Gear>();

            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict() {
            base.InitDict();
        }

        protected override void SubscribeToBus() {

            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
            databus.SubscribeOnChangeValue(DataBusKey.Gear, new System.Action<DataBusObject>(SetGear));
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, new System.Action<DataBusObject>(SetAutomaticGear));
        }

        protected override void UnsubscribeToBus() {

            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
            databus.UnsubscribeOnChangeValue(DataBusKey.Gear, new System.Action<DataBusObject>(SetGear));
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, new System.Action<DataBusObject>(SetAutomaticGear));
        }

        /// <summary>
        /// Hides every gear icon until the ignition key changes.
        /// </summary>
        protected override void SetInitialValues() {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// After the lamp test, selects the automatic icon and redraws gear and selector from the
        /// bus, with fallbacks of 0 for the gear and 3 for the automatic gear.
        /// </summary>
        private void DisplayIndicators(bool state) {
            SetActive(_descGear.Automatic, true);
            SetActive(_descGear.Manual, false);
            SetGear(new DataBusObject(DataBusKey.Gear, GetValue(DataBusKey.Gear, 0)));
            SetAutomaticGear(new DataBusObject(DataBusKey.Gear, GetValue(DataBusKey.AutomaticGear, 3)));
        }

        /// <summary>
        /// Sets the mode, selector and all numbered gear icons to one state.
        /// </summary>
        private void ForceDisplayIndicators(bool state) {

            SetActive(_descGear.Automatic, state);
            SetActive(_descGear.Manual, state);
            SetActive(_descGear.Reverse, state);
            SetActive(_descGear.Neutral, state);
            SetActive(_descGear.Forward, state);
            EnableGears(state);
        }


        /// <summary>
        /// Leaving -1 starts the two-second lamp test; returning to -1 blanks the panel, stops the
        /// test and clears the flag so later updates are not blocked.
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
        /// The flag is cleared before DisplayIndicators, because SetGear and SetAutomaticGear would
        /// otherwise ignore the redraw.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds) {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        private void IsEngineRunning(DataBusObject dataBusObject) {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// Lights only the icon whose index equals the absolute gear, so gear -2 lights Gears[2];
        /// contra-rotation forces index 0. A gear outside the array lights nothing.
        /// </summary>
        private void SetGear(DataBusObject dataBusObject) {
            if (_keyState != -1 && !_isInitialAnimation) {
                int currentGear = (int)dataBusObject.Value;
                if (GetValue(DataBusKey.IsContraRotating, false)) {
                    currentGear = 0;
                }
                currentGear = Mathf.Abs(currentGear);
                for (int i = 0; i < _descGear.Gears.Length; i++) {
                    SetActive(_descGear.Gears[i], i == currentGear);
                }
            }
        }

        /// <summary>
        /// Contra-rotation lights Neutral whatever the selector reads and turns off Forward and
        /// Reverse.
        /// </summary>
        private void SetAutomaticGear(DataBusObject dataBusObject) {
            if (_keyState != -1 && !_isInitialAnimation) {
                bool isContraRotating = GetValue(DataBusKey.IsContraRotating, false);
                AutomaticGear currentGear = (AutomaticGear)dataBusObject.Value;
                SetActive(_descGear.Forward, currentGear == AutomaticGear.D && !isContraRotating);
                SetActive(_descGear.Neutral, currentGear == AutomaticGear.N || isContraRotating);
                SetActive(_descGear.Reverse, currentGear == AutomaticGear.R && !isContraRotating);
            }
        }

        private void EnableGears(bool state) {
            for (int i = 0; i < _descGear.Gears.Length; i++) {
                SetActive(_descGear.Gears[i], state);
            }

        }
    }
}
