/*
 * Shows the retarder level bars and torque icon from polled telemetry, using a RetarderHandler for
 * drawing. Update passes a value to the handler only when its reading differs from the cached one.
 * Engine and key state decide whether values are shown or the display is shut off.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_Retarder : GenericPanelHandlerPI
    {
        private HDES_TP_Retarder _descriptor;
        private RetarderHandler _handler;
        private float _retarder;
        private float _retarderTorque;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Retarder)descriptor;
            _handler = new RetarderHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        
        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.RetarderTorque))
            {
                AddSprite(TelemetryId.RetarderTorque, _descriptor.RetarderTorque);
            }
        }
        
        /// <summary>
        /// Reads the current values through GetValue with 0 as the second argument, whatever state
        /// is.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            OnRetarder(GetValue(TelemetryId.Retarder, 0f));
            OnRetarderTorque(GetValue(TelemetryId.RetarderTorque, 0f));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // Test pattern: true lights five retarder levels and the torque icon, and false turns
            // them off.
            OnRetarder(state ? 5f : 0f);
            OnRetarderTorque(state ? 1f : 0f);
        }
        
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }

            base.Update();
            CheckValues();
        }

        private void CheckValues()
        {
            if (_telemetryService.TryGetValue(TelemetryId.Retarder, out float retarder) &&
                retarder != _retarder)
            {
                _retarder = retarder;
                OnRetarder(retarder);
            }

            if (_telemetryService.TryGetValue(TelemetryId.RetarderTorque, out float retarderTorque) &&
                retarderTorque != _retarderTorque)
            {
                _retarderTorque = retarderTorque;
                OnRetarderTorque(retarderTorque);
            }
        }
        
        private void OnRetarder(float value)
        {
            // Equivalent to IsEngineRunning or KeyState == 0, so with the engine off and KeyState
            // at -1 the display shuts down.
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                // Truncates, so a reading of 2.7 lights two levels.
                int ret = (int)value;
                _handler.SetRetarder(ret);
            }
            else
            {
                _handler.ShutDownRetarder();
            }
        }

        private void OnRetarderTorque(float value)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                int retarderTorque = (int)value;
                // A torque reading of 1 or more shows the icon; 0.9 truncates to 0 and hides it.
                _handler.SetRetarderTorque(retarderTorque > 0);
            }
            else
            {
                _handler.SetRetarderTorque(false);
            }
        }
    }
}
