/*
 * Telemetry-polled counterpart of HCOM_FakeNeedles. It takes its descriptor from its own
 * GameObject instead of the argument, and every handler returns early until InitializeComponent
 * has set Initialized.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_FakeNeedles : GenericPanelHandlerPI
    {
        private HDES_TP_FakeNeedles _descriptor;
        private FakeNeedles _fakeNeedles;
        private NeedleHandler _needleHandler;

        [Inject]
        private IInputService _inputService;

        private float _brakePedal;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_TP_FakeNeedles>();
            base.InitializeComponent(screen, descriptor);

            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);

            _fakeNeedles.InitialState(_needleHandler);

            Initialized = true;
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            if(!Initialized)
            {
                return;
            }
            base.OnEngineRunning(isEngineRunning);
            // The ignition key is read from telemetry and replayed on every engine-state change,
            // start or stop, so IndicatorsAnimation sees the new engine flag.
            int _value = (int)_telemetryService.GetValue(TelemetryId.IgnitionKey);
            OnIgnitionKey(_value);
        }

        protected override void OnIgnitionKey(int keyState)
        {
            if(!Initialized)
            {
                return;
            }
            base.OnIgnitionKey(keyState);
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }  

        protected override void Update()
        {
            if(!Initialized)
            {
                return;
            }
            base.Update();
            CheckBrakePedal();
        }

        private void CheckBrakePedal()
        {
            float _value;
            if(_telemetryService.TryGetValue(TelemetryId.BrakePedal, out _value))
            {
                float _currentValue = _value;
                // Only changed readings are forwarded, each starting a new needle coroutine.
                // Because _brakePedal starts at 0, a first reading of exactly 0 is never sent.
                if(_currentValue != _brakePedal)
                {
                    _brakePedal = _currentValue;
                    _fakeNeedles.SetBrakeNeedle(_value, IsEngineRunning, _needleHandler);
                }
            }
        }
    }
}
