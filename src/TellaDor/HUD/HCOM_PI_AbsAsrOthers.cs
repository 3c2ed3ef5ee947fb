/*
 * Shows the same handbrake, ABS, ASR, ESP, belt, optional and wiper lamps as the data bus panel,
 * but it polls the telemetry service each frame instead of subscribing. Update does nothing until
 * InitializeComponent sets Initialized. After that it compares each reading with a cached float
 * and repaints only when the value changes. Handbrake, belt, the optional lamps and the wipers go
 * through CheckValues, and ABS goes through CheckAbs. ASR and ESP go through CheckAsr and
 * CheckEsp, which also drive the engaged lamps from a three-way value and the ignition state.
 */
using DataBus;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_AbsAsrOthers : GenericPanelHandlerPI
    {
        private HDES_TP_AbsAsrOthers _descriptor;
        private AbsAsrOthersHandler _absAsrOthersHandler;
        
        /// <summary>
        /// Last seen readings, all starting at 0. A reading equal to its cache does nothing, so a
        /// first reading of 0 causes no repaint.
        /// </summary>
        private float _asr;
        private float _handBrake;
        private float _abs;
        private float _esp;
        private float _differentialLock;
        private float _belt;
        private float _stopRequestedByCommon;
        private float _stopRequestedByHandicapped;
        private float _stabilitySensor;
        private float _wiperStatus;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AbsAsrOthers) descriptor;
            _absAsrOthersHandler = new AbsAsrOthersHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// No engaged lamps are registered and base.InitDict is not called, because CheckAsr and
        /// CheckEsp set the engaged lamps directly.
        /// </summary>
        protected override void InitDict()
        {
            AddSprite(TelemetryId.HandBrake, _descriptor.HandBrake);
            AddSprite(TelemetryId.Asr, _descriptor.ASR);
            AddSprite(TelemetryId.Abs, _descriptor.ABS);
            AddSprite(TelemetryId.Esp, _descriptor.ESP);
            AddSprite(TelemetryId.Belt, _descriptor.Belt);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                AddSprite(TelemetryId.DifferentialLock, _descriptor.DifferentialLock);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                AddSprite(TelemetryId.StopRequestedByCommon, _descriptor.StopRequestedCommon);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                AddSprite(TelemetryId.StopRequestedByHandicapped, _descriptor.StopRequestedHandicapped);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                AddSprite(TelemetryId.StabilitySensor, _descriptor.StabilitySensor);
        }

        protected override void DisplayIndicators(bool state)
        {
            // The mapping is the same as in the data bus panel: ASR, ABS, ESP and Belt are negated
            // and the engaged lamps start off.
            SetActive(_descriptor.HandBrake, GetValue(TelemetryId.HandBrake, state));
            SetActive(_descriptor.ASR, !GetValue(TelemetryId.Asr, state));
            SetActive(_descriptor.ABS, !GetValue(TelemetryId.Abs, state));
            SetActive(_descriptor.ESP, !GetValue(TelemetryId.Esp, state));
            SetActive(_descriptor.ASREngaged, false);
            SetActive(_descriptor.ESPEngaged, false);
            SetActive(_descriptor.Belt, !GetValue(TelemetryId.Belt, state));
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                SetActive(_descriptor.DifferentialLock, GetValue(TelemetryId.DifferentialLock, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                SetActive(_descriptor.StopRequestedCommon, GetValue(TelemetryId.StopRequestedByCommon, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, GetValue(TelemetryId.StopRequestedByHandicapped, state));
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                SetActive(_descriptor.StabilitySensor, GetValue(TelemetryId.StabilitySensor, state));
            if (_descriptor.Wiper)
            {
                // A WiperStatus above 0 counts as on, and when TryGetValue finds no reading the
                // lamp takes the passed state.
                if (_telemetryService.TryGetValue(TelemetryId.WiperStatus, out var status))
                    _absAsrOthersHandler.SetWipers(status > 0);
                else
                    _absAsrOthersHandler.SetWipers(state);
            }
            if (_descriptor.Airbag)
                SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// Every present lamp takes state except the engaged ones, which stay off. The wipers take
        /// state without reading telemetry.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descriptor.HandBrake, state);
            SetActive(_descriptor.ASR, state);
            SetActive(_descriptor.ABS, state);
            SetActive(_descriptor.ESP, state);
            SetActive(_descriptor.ASREngaged, false);
            SetActive(_descriptor.ESPEngaged, false);
            SetActive(_descriptor.Belt, state);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                SetActive(_descriptor.DifferentialLock, state);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                SetActive(_descriptor.StopRequestedCommon, state);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, state);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                SetActive(_descriptor.StabilitySensor, state);
            if (_descriptor.Wiper)
                _absAsrOthersHandler.SetWipers(state);
            if (_descriptor.Airbag)
                SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// base.Update runs before the checks each frame, and nothing is polled until
        /// initialization has finished.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized)
                return;
            base.Update();
            CheckValues();
            CheckAbs();
            CheckAsr();
            CheckEsp();
        }

        /// <summary>
        /// A lamp is refreshed only when TryGetValue succeeds and the reading differs from its
        /// cache, so a missing reading leaves both the cache and the lamp untouched. Optional lamps
        /// are polled only if the descriptor supplies them.
        /// </summary>
        private void CheckValues()
        {
            if (_telemetryService.TryGetValue(TelemetryId.HandBrake, out var value))
                if (value != _handBrake)
                {
                    _handBrake = value;
                    ApplyOnPanel(TelemetryId.HandBrake, _handBrake);
                }
            if (_telemetryService.TryGetValue(TelemetryId.Belt, out value))
                if (value != _belt)
                {
                    _belt = value;
                    // Belt goes through the reverse handler, matching its negated read in
                    // DisplayIndicators.
                    ApplyReverseOnPanel(TelemetryId.Belt, _belt);
                }

            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock) &&
                _telemetryService.TryGetValue(TelemetryId.DifferentialLock, out value))
                if (value != _differentialLock)
                {
                    _differentialLock = value;
                    ApplyOnPanel(TelemetryId.DifferentialLock, _differentialLock);
                }

            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon) &&
                _telemetryService.TryGetValue(TelemetryId.StopRequestedByCommon, out value))
                if (value != _stopRequestedByCommon)
                {
                    _stopRequestedByCommon = value;
                    ApplyOnPanel(TelemetryId.StopRequestedByCommon, _stopRequestedByCommon);
                }

            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped) &&
                _telemetryService.TryGetValue(TelemetryId.StopRequestedByHandicapped, out value))
                if (value != _stopRequestedByHandicapped)
                {
                    _stopRequestedByHandicapped = value;
                    ApplyOnPanel(TelemetryId.StopRequestedByHandicapped, _stopRequestedByHandicapped);
                }

            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor) &&
                _telemetryService.TryGetValue(TelemetryId.StabilitySensor, out value))
                if (value != _stabilitySensor)
                {
                    _stabilitySensor = value;
                    ApplyOnPanel(TelemetryId.StabilitySensor, _stabilitySensor);
                }
            
            // A changed wiper reading of 0 stops the wipers. Any other value, such as 1 or 3, goes
            // through OnPlayWiper, which still checks the ignition state.
            if (_descriptor.Wiper != null && _telemetryService.TryGetValue(TelemetryId.WiperStatus, out value))
                if (value != _wiperStatus)
                {
                    _wiperStatus = value;
                    if (value == 0)
                        OnStopWiper();
                    else
                        OnPlayWiper(null);
                }
        }

        /// <summary>
        /// ABS has no engaged lamp, so a changed reading goes straight to the reverse handler.
        /// </summary>
        private void CheckAbs()
        {
            if (_telemetryService.TryGetValue(TelemetryId.Abs, out var value))
                if (value != _abs)
                {
                    _abs = value;
                    ApplyReverseOnPanel(TelemetryId.Abs, _abs);
                }
        }

        /// <summary>
        /// The cache is updated before the ignition test, so an ignition change alone, with the
        /// same ASR reading, does not re-run this logic.
        /// </summary>
        private void CheckAsr()
        {
            if (!_telemetryService.TryGetValue(TelemetryId.Asr, out var value) || value == _asr) return;
            _asr = value;
            // With the engine running or KeyState 0, a reading of 0 shows ASR and 2 shows
            // ASREngaged, while any other value, such as 1, hides both. In any other ignition
            // state both lamps are hidden.
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                if (_asr == 0)
                {
                    SetActive(_descriptor.ASR, true);
                    SetActive(_descriptor.ASREngaged, false);
                }
                else if (_asr == 2)
                {
                    SetActive(_descriptor.ASR, false);
                    SetActive(_descriptor.ASREngaged, true);
                }
                else
                {
                    SetActive(_descriptor.ASR, false);
                    SetActive(_descriptor.ASREngaged, false);
                }
            }
            else
            {
                SetActive(_descriptor.ASR, false);
                SetActive(_descriptor.ASREngaged, false);
            }
        }

        /// <summary>
        /// Applies the same three-way mapping as CheckAsr to ESP. For example, a reading of 2 with
        /// the engine running hides ESP and shows ESPEngaged.
        /// </summary>
        private void CheckEsp()
        {
            if (!_telemetryService.TryGetValue(TelemetryId.Esp, out var value) || value == _esp) return;
            _esp = value;
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                if (_esp == 0)
                {
                    SetActive(_descriptor.ESP, true);
                    SetActive(_descriptor.ESPEngaged, false);
                }
                else if (_esp == 2)
                {
                    SetActive(_descriptor.ESP, false);
                    SetActive(_descriptor.ESPEngaged, true);
                }
                else
                {
                    SetActive(_descriptor.ESP, false);
                    SetActive(_descriptor.ESPEngaged, false);
                }
            }
            else
            {
                SetActive(_descriptor.ESP, false);
                SetActive(_descriptor.ESPEngaged, false);
            }
        }

        /// <summary>
        /// CheckValues calls this with null because the argument is not read. The lamp turns on
        /// only with the engine running or KeyState 0.
        /// </summary>
        private void OnPlayWiper(Animator obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _absAsrOthersHandler.SetWipers(true);
            }
        }

        /// <summary>
        /// Turns the wiper lamp off in every ignition state.
        /// </summary>
        private void OnStopWiper()
        {
            _absAsrOthersHandler.SetWipers(false);
        }
    }
}
