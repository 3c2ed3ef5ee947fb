/*
 * Shows the handbrake, ABS, ASR, ESP, belt and optional warning lamps of a dashboard panel from
 * data bus values, plus a wiper lamp fed by the vehicle wiper manager. InitializeComponent stores
 * the cast descriptor and builds the wiper helper. InitDict maps bus keys to sprites, and
 * SubscribeToBus attaches the handlers that UnsubscribeToBus must remove exactly. Optional
 * descriptor entries are null-checked at every step, so a panel without them just skips them.
 * DisplayIndicators paints from current values, while ForceDisplayIndicators sets the lamps to one
 * state and leaves the engaged lamps off.
 */
using DataBus;
using UnityEngine;
using Zenject;
using TellaDor.Vehicles;

namespace TellaDor.HUD
{
    public class HCOM_AbsAsrOthers : GenericPanelHandler
    {
        private HDES_TP_AbsAsrOthers _descriptor;
        private AbsAsrOthersHandler _handler;
        
        /// <summary>
        /// Injected and possibly absent, so every use is guarded, and without it the wiper lamp
        /// falls back to the passed state.
        /// </summary>
        [Inject] private IVehicleWiperManager _vehicleWiperManager;
    
        /// <summary>
        /// The cast throws InvalidCastException for any other descriptor type. Both fields are set
        /// before the base call so they exist if the base runs the overrides that read them, and
        /// Initialized is raised only after it returns.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_AbsAsrOthers) descriptor;
            _handler = new AbsAsrOthersHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            base.InitDict();
            // Seven lamps are always registered, and the four optional ones only when the
            // descriptor supplies them, matching the guards in the subscribe, unsubscribe and
            // display methods.
            AddSprite(DataBusKey.HandBrake, _descriptor.HandBrake);
            AddSprite(DataBusKey.Asr, _descriptor.ASR);
            AddSprite(DataBusKey.Abs, _descriptor.ABS);
            AddSprite(DataBusKey.Esp, _descriptor.ESP);
            AddSprite(DataBusKey.AsrEngaged, _descriptor.ASREngaged);
            AddSprite(DataBusKey.EspEngaged, _descriptor.ESPEngaged);
            AddSprite(DataBusKey.Belt, _descriptor.Belt);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                AddSprite(DataBusKey.DifferentialLock, _descriptor.DifferentialLock);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                AddSprite(DataBusKey.StopRequestedByCommon, _descriptor.StopRequestedCommon);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                AddSprite(DataBusKey.StopRequestedByHandicapped, _descriptor.StopRequestedHandicapped);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                AddSprite(DataBusKey.StabilitySensor, _descriptor.StabilitySensor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            // Asr, Abs and Esp use the reverse handler, paired with their negated reads in
            // DisplayIndicators, while the engaged keys use the direct handler.
            databus.SubscribeOnChangeValue(DataBusKey.Asr, ApplyReverseOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Abs, ApplyReverseOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.Esp, ApplyReverseOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            // Belt is the only key that uses the write-value subscription instead of the
            // change-value one, and UnsubscribeToBus removes it with the matching write variant.
            databus.SubscribeOnWriteValue(DataBusKey.Belt, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                databus.SubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                databus.SubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);
            // Wiper events are hooked only when the descriptor has a wiper and the manager was
            // injected, and the same test in UnsubscribeToBus detaches them.
            if (_descriptor.Wiper != null && ObjectUtil.IsNotNull(_vehicleWiperManager))
            {
                _vehicleWiperManager.OnPlayWiper += OnPlayWiper;
                _vehicleWiperManager.OnStopWiper += OnStopWiper;
            }
        }

        /// <summary>
        /// Each guard mirrors SubscribeToBus so that every handler added there is removed here.
        /// Changing one side alone leaves a handler attached or removes one that was never added.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Asr, ApplyReverseOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Abs, ApplyReverseOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.Esp, ApplyReverseOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.AsrEngaged, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.EspEngaged, ApplyOnPanel);
            databus.UnsubscribeOnWriteValue(DataBusKey.Belt, ApplyReverseOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByCommon, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                databus.UnsubscribeOnChangeValue(DataBusKey.StopRequestedByHandicapped, ApplyOnPanel);
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                databus.UnsubscribeOnChangeValue(DataBusKey.StabilitySensor, ApplyOnPanel);
            if (_descriptor.Wiper != null && ObjectUtil.IsNotNull(_vehicleWiperManager))
            {
                _vehicleWiperManager.OnPlayWiper -= OnPlayWiper;
                _vehicleWiperManager.OnStopWiper -= OnStopWiper;
            }
        }

        /// <summary>
        /// Handbrake and the optional lamps show the GetValue result, while ASR, ABS, ESP and Belt
        /// show its negation. The engaged lamps start off and are left to their subscribed
        /// handlers.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.HandBrake, GetValue(DataBusKey.HandBrake, state));
            SetActive(_descriptor.ASR, !GetValue(DataBusKey.Asr, state));
            SetActive(_descriptor.ABS, !GetValue(DataBusKey.Abs, state));
            SetActive(_descriptor.ESP, !GetValue(DataBusKey.Esp, state));
            SetActive(_descriptor.ASREngaged, false);
            SetActive(_descriptor.ESPEngaged, false);
            SetActive(_descriptor.Belt, !GetValue(DataBusKey.Belt, state));
            if (ObjectUtil.IsNotNull(_descriptor.DifferentialLock))
                SetActive(_descriptor.DifferentialLock, GetValue(DataBusKey.DifferentialLock, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedCommon))
                SetActive(_descriptor.StopRequestedCommon, GetValue(DataBusKey.StopRequestedByCommon, state));
            if (ObjectUtil.IsNotNull(_descriptor.StopRequestedHandicapped))
                SetActive(_descriptor.StopRequestedHandicapped, GetValue(DataBusKey.StopRequestedByHandicapped, state));
            if (ObjectUtil.IsNotNull(_descriptor.StabilitySensor))
                SetActive(_descriptor.StabilitySensor, GetValue(DataBusKey.StabilitySensor, state));
            // With a wiper manager, a GetWiperStatus above 0 lights the lamp (status 2 lights it,
            // 0 does not). Without a manager the lamp takes the passed state.
            if (_descriptor.Wiper)
            {
                if (ObjectUtil.IsNotNull(_vehicleWiperManager))
                    _handler.SetWipers(_vehicleWiperManager.GetWiperStatus() > 0);
                else
                    _handler.SetWipers(state);
            }
            if (_descriptor.Airbag)
                SetActive(_descriptor.Airbag, state);
        }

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
                _handler.SetWipers(state);
            if (_descriptor.Airbag)
                SetActive(_descriptor.Airbag, state);
        }

        /// <summary>
        /// Lights the wiper lamp only while the engine runs or KeyState is 0, and otherwise ignores
        /// the play event. The Animator argument is not read.
        /// </summary>
        private void OnPlayWiper(Animator obj)
        {
            if (IsEngineRunning || KeyState == 0 && !IsEngineRunning)
            {
                _handler.SetWipers(true);
            }
        }

        /// <summary>
        /// Turns the lamp off whatever the engine or key state.
        /// </summary>
        private void OnStopWiper()
        {
            _handler.SetWipers(false);
        }
    }
}
