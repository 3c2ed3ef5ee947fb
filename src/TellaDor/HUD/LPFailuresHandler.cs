/*
 * Drives the failure warning icons and a blinking caution light from data bus values and vehicle
 * breakdown events. Oil level, battery and oil pressure icons come from bus keys through the base
 * sprite dictionary. Engine failure, water overheating and brake warnings come from breakdown
 * events and are kept in boolean fields. Ignition key changes run a two-second all-on lamp test
 * and then show the real state. Whenever any failure is active, the Caution coroutine blinks the
 * caution icon until all failures clear.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using VehicleDynamics.Breakdown;

namespace TellaDor.HUD {
    public class LPFailuresHandler : GenericPanelHandler {
        /// <summary>
        /// Descriptor that holds the failure icons, fetched from the same GameObject in
        /// InitializeComponent before the base initialisation runs.
        /// </summary>
        private HDES_LP_Failures _descFailures;

        private bool _isEngineRunning;
        private bool _isEngineFailure;
        private bool _isOverHeatedEngine;
        private bool _isBrakeOilPressureWarning;
        private bool _isAirScrubberObstruction;
        private bool _isTransmissionInterruption;
        private bool _isWaterOverheating;
        /// <summary>
        /// True while the Caution coroutine is blinking; it guards against starting a second
        /// blinker, and setting it false ends the loop at its next 0.3 s tick.
        /// </summary>
        private bool _Caution;
        /// <summary>
        /// Last ignition key value seen, with -1 marking the off state; the icons only follow bus
        /// values when the key is 0 or the engine is running.
        /// </summary>
        private int _keyState = -1;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descFailures = base.GetComponent<HDES_LP_Failures>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Breakdown uses a write subscription, so every write reaches OnVehicleBreakdown even if
        /// the value is unchanged; the other keys only notify on change.
        /// </summary>
        protected override void SubscribeToBus() {
            base.SubscribeToBus();
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, new System.Action<DataBusObject>(OnVehicleBreakdown));
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.SubscribeOnChangeValue(DataBusKey.OilFailure, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, new System.Action<DataBusObject>(ApplyOnPanel));
        }
        /// <summary>
        /// Each unsubscribe must use the same key, handler and write or change kind as in
        /// SubscribeToBus.
        /// </summary>
        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, new System.Action<DataBusObject>(OnVehicleBreakdown));
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, new System.Action<DataBusObject>(IsEngineRunning));
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, new System.Action<DataBusObject>(IndicatorsAnimation));
            databus.UnsubscribeOnChangeValue(DataBusKey.OilFailure, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, new System.Action<DataBusObject>(ApplyOnPanel));

        }

        /// <summary>
        /// Starts with the engine marked as stopped and every icon, including caution, hidden until
        /// the ignition key changes.
        /// </summary>
        protected override void SetInitialValues() {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Registers each bus key's icon so the base ApplyOnPanel and the sprites lookup can find
        /// it by key.
        /// </summary>
        protected override void InitDict() {
            base.InitDict();
            AddSprite(DataBusKey.OilFailure, _descFailures.EngineOilLevelWarning);
            AddSprite(DataBusKey.BatteryFailure, _descFailures.Battery);
            AddSprite(DataBusKey.MotorOilPressure, _descFailures.EngineOilPressureWarning);
        }

        /// <summary>
        /// Shows a changed failure value only when power is present, then starts or stops the
        /// caution blinker to match; without power the icon for that key is hidden.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject) {

            // Power counts as present when the engine runs, or when the key is 0 with the engine
            // stopped; any other key value hides the icon.
            if ((_isEngineRunning) || ((_keyState == 0) && !_isEngineRunning)) {

                base.ApplyOnPanel(dataBusObject);
                // Only starts the blinker when none is running, so repeated failure changes never
                // stack coroutines.
                if ((IsAnyFailure()) && (!_Caution)) {
                    StartCoroutine(nameof(Caution));
                }
                else if (!IsAnyFailure()) {
                    _Caution = false;
                }
            }
            else {
                // Hides every image registered for this key in InitDict.
                foreach (Image img in sprites[dataBusObject.Id])
                {
                    SetActive(img, false);
                }
            }

        }

        /// <summary>
        /// Turning the key away from -1 starts the two-second lamp test; turning it back to -1
        /// blanks all icons and stops the test, so a mid-test switch-off leaves nothing lit.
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
                    }
                }

            }
        }

        /// <summary>
        /// Called by name so StopCoroutine(nameof(InitialAnimation)) can cancel it; after the wait
        /// it replaces the all-on state with the real values.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds) {
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        /// <summary>
        /// Redraws every icon: bus-driven icons pass state as GetValue's fallback, and
        /// breakdown-driven icons use their stored flags.
        /// </summary>
        private void DisplayIndicators(bool state) {

            SetActive(_descFailures.EngineOilLevelWarning, GetValue(DataBusKey.OilFailure, state));
            SetActive(_descFailures.Battery, GetValue(DataBusKey.BatteryFailure, state));
            SetActive(_descFailures.EngineFailure, _isEngineFailure);
            SetActive(_descFailures.EngineOverheatingFailure, _isOverHeatedEngine);
            SetActive(_descFailures.EngineOilPressureWarning, GetValue(DataBusKey.MotorOilPressure, state));
            SetActive(_descFailures.BrakeOilPressureWarning, _isBrakeOilPressureWarning);
            SetActive(_descFailures.AirScrubberObstruction, _isAirScrubberObstruction);
            SetActive(_descFailures.TransmissionInterruption, _isTransmissionInterruption);
            SetActive(_descFailures.WaterOverheating, _isWaterOverheating);

            // With no failure the blinker flag is cleared and the caution icon is set to state,
            // which is false after the lamp test.
            if ((IsAnyFailure()) && (!_Caution)) {
                StartCoroutine(nameof(Caution));
            }
            else {
                _Caution = false;
                SetActive(_descFailures.Caution, state);
            }
        }

        /// <summary>
        /// Sets every icon and the caution light to the same state; clearing _Caution also ends a
        /// running blinker at its next tick.
        /// </summary>
        private void ForceDisplayIndicators(bool state) {

            SetActive(_descFailures.EngineOilLevelWarning, state);
            SetActive(_descFailures.Battery, state);
            SetActive(_descFailures.EngineFailure, state);
            SetActive(_descFailures.EngineOverheatingFailure, state);
            SetActive(_descFailures.EngineOilPressureWarning, state);
            SetActive(_descFailures.BrakeOilPressureWarning, state);
            SetActive(_descFailures.AirScrubberObstruction, state);
            SetActive(_descFailures.TransmissionInterruption, state);
            SetActive(_descFailures.WaterOverheating, state);
            _Caution = false;
            SetActive(_descFailures.Caution, state);
        }

        private void IsEngineRunning(DataBusObject dataBusObject) {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        /// <summary>
        /// Maps breakdown Ids to icons: EngineFailure to EngineFailure, Overheating to
        /// WaterOverheating, BrakeFailure to BrakeOilPressureWarning. Other Ids change no icon but
        /// still re-check the caution state.
        /// </summary>
        private void OnVehicleBreakdown(DataBusObject dataBusObject) {
            if (dataBusObject.Value is Breakdown) {
                
                bool failure = ((Breakdown)dataBusObject.Value).IsBrokenDown;
                if (((Breakdown)dataBusObject.Value).Id == Id.EngineFailure) {
                    _isEngineFailure = failure;
                    SetActive(_descFailures.EngineFailure, failure);
                }
                else if (((Breakdown)dataBusObject.Value).Id == Id.Overheating) {
                    _isWaterOverheating = failure;
                    SetActive(_descFailures.WaterOverheating, failure);
                }
                else if (((Breakdown)dataBusObject.Value).Id == Id.BrakeFailure) {
                    _isBrakeOilPressureWarning = failure;
                    SetActive(_descFailures.BrakeOilPressureWarning, failure);
                }
                // Re-evaluates caution after each breakdown write, so repairing the last failure
                // stops the blinking.
                if ((IsAnyFailure()) && (!_Caution)) {
                    StartCoroutine(nameof(Caution));
                }
                else if (!IsAnyFailure()) {
                    _Caution = false;
                }
                
            }
        }

        /// <summary>
        /// Returns false when the key has no value on the bus yet, otherwise its value cast to
        /// bool.
        /// </summary>
        private bool TryRead(DataBusKey id) {
            return databus.TryRead(id, out DataBusObject dataBusObject) && (bool)dataBusObject.Value;
        }

        /// <summary>
        /// True if any bus failure key reads true or any breakdown flag is set.
        /// </summary>
        private bool IsAnyFailure() {
            return TryRead(DataBusKey.OilFailure)
                || TryRead(DataBusKey.BatteryFailure)
                || _isEngineFailure
                || _isOverHeatedEngine
                || TryRead(DataBusKey.MotorOilPressure)
                || _isBrakeOilPressureWarning
                || _isAirScrubberObstruction
                || _isTransmissionInterruption
                || _isWaterOverheating;
        }

        /// <summary>
        /// Blinks the caution icon on and off every 0.3 s; the first pass shows it, since
        /// lastStatus flips from false to true.
        /// </summary>
        private IEnumerator Caution() {
            bool lastStatus = false;
            SetActive(_descFailures.Caution, false);
            _Caution = true;
            while (_Caution) {
                lastStatus = !lastStatus;
                SetActive(_descFailures.Caution, lastStatus);
                yield return new WaitForSeconds(0.3f);
            }
            // Leaves the caution icon hidden once the loop ends.
            SetActive(_descFailures.Caution, false);
        }

        /// <summary>
        /// Stops the blinker by name when the object is destroyed.
        /// </summary>
        private void OnDestroy() {
            StopCoroutine(nameof(Caution));
        }
    }
}
