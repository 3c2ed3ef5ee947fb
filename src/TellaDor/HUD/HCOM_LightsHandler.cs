/*
 * Shows light indicators (beam, full beam, position, blinkers, fog and warning) from data bus
 * values on top of the generic panel. Engine, key and animation state written by the base class
 * are mirrored into a LightsHandler through overridden property setters. Blinker and warning
 * changes go to that handler's CheckBlinkers, with all three flags read fresh from the bus.
 * Optional descriptor images are registered and subscribed only when present, so ApplyOnPanel is
 * never bound to a key without images.
 */
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_LightsHandler : GenericPanelHandler
    {
        private HDES_TP_Lights _descriptor;
        private LightsHandler _lightsHandler;

        /// <summary>
        /// Only the setter is overridden; reads use the inherited getter, so the base keeps the
        /// value and LightsHandler receives a copy of each write.
        /// </summary>
        protected override bool IsEngineRunning
        {
            set
            {
                base.IsEngineRunning = value;
                _lightsHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState
        {
            set
            {
                base.KeyState = value;
                _lightsHandler.KeyState = value;
            }
        }

        protected override bool IsInitialAnimation
        {
            set
            {
                base.IsInitialAnimation = value;
                _lightsHandler.IsInitialAnimation = value;
            }
        }

        /// <summary>
        /// The descriptor is cast first because InitDict and SubscribeToBus read it; a different
        /// descriptor type throws InvalidCastException. The LightsHandler must exist before
        /// Initialized = true, because SetInitialValues then writes IsEngineRunning through the
        /// overridden setter; with KeyState still -1, that first call hides every indicator.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Lights)descriptor;
            _lightsHandler = new LightsHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Beam, full beam and position images are always registered; the others only when the
        /// descriptor has them, which keeps null images out of the map that the bulk updates walk.
        /// </summary>
        protected override void InitDict()
        {
            AddSprite(DataBusKey.BeamLights, _descriptor.BeamLights);
            AddSprite(DataBusKey.FullBeamLights, _descriptor.FullBeamLights);
            AddSprite(DataBusKey.PositionLights, _descriptor.PositionLights);

            if (_descriptor.LeftBlinker != null)
            {
                AddSprite(DataBusKey.LeftBlinkerLights, _descriptor.LeftBlinker);
            }

            if (_descriptor.RightBlinker != null)
            {
                AddSprite(DataBusKey.RightBlinkerLights, _descriptor.RightBlinker);
            }

            if (_descriptor.FrontFogLights != null)
            {
                AddSprite(DataBusKey.FrontFogLights, _descriptor.FrontFogLights);
            }

            if (_descriptor.RearFogLights != null)
            {
                AddSprite(DataBusKey.RearFogLights, _descriptor.RearFogLights);
            }

            if (_descriptor.Warning != null)
            {
                AddSprite(DataBusKey.WarningLights, _descriptor.Warning);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            // Blinker keys are subscribed even without blinker images because OnBlinkerLights
            // never indexes the image map.
            databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if (_descriptor.FrontFogLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }

            if (_descriptor.RearFogLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }

            if (_descriptor.Warning != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if (_descriptor.FrontFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }

            if (_descriptor.RearFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }

            if (_descriptor.Warning != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            }
        }

        /// <summary>
        /// The event object is ignored and all three flags are read from the bus, so calling this
        /// with null, as DisplayIndicators does, works.
        /// </summary>
        private void OnBlinkerLights(DataBusObject obj)
        {
            bool isLeftBlinker = TryRead(DataBusKey.LeftBlinkerLights);
            bool isRightBlinker = TryRead(DataBusKey.RightBlinkerLights);
            bool isWarning = TryRead(DataBusKey.WarningLights);
            _lightsHandler.CheckBlinkers(isLeftBlinker, isRightBlinker, isWarning);
        }

        private void OnWarningLights(DataBusObject obj)
        {
            bool isLeftBlinker = TryRead(DataBusKey.LeftBlinkerLights);
            bool isRightBlinker = TryRead(DataBusKey.RightBlinkerLights);
            bool isWarning = TryRead(DataBusKey.WarningLights);
            _lightsHandler.CheckBlinkers(isLeftBlinker, isRightBlinker, isWarning);
            // Warning images then go through the normal gating, after the blinker state has been
            // passed on.
            ApplyOnPanel(obj);
        }

        /// <summary>
        /// The base sets every image, blinker images included, straight from bus values; the
        /// blinker flags are then passed to LightsHandler again after that.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            OnBlinkerLights(null);
        }

        /// <summary>
        /// Passes the destroy message on to the LightsHandler.
        /// </summary>
        private void OnDestroy()
        {
            _lightsHandler.OnDestroy();
        }
    }
}
