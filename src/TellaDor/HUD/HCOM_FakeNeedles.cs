/*
 * Panel component that feeds the shared FakeNeedles logic from data-bus events. Ignition-key and
 * engine-running changes choose the needle pose, and brake-pedal changes drive the brake-pressure
 * needle.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using Object = UnityEngine.Object;
using TellaDor.Systems;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_FakeNeedles : GenericPanelHandler
    {
        private HDES_TP_FakeNeedles _descriptor;
        private FakeNeedles _fakeNeedles;
        protected NeedleHandler _needleHandler;

        [Inject]
        private IInputService _inputService;

        /// <summary>
        /// The descriptor is stored before base initialization. FakeNeedles and NeedleHandler are
        /// built afterwards, then InitialState parks the needles and caches their targets.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_FakeNeedles)descriptor;
            base.InitializeComponent(screen, descriptor);

            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5f, databus, coroutineService);

            _fakeNeedles.InitialState(_needleHandler);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);
            // Starting the engine replays the stored ignition key (0 if none) so
            // IndicatorsAnimation sees the new engine state. Stopping it triggers nothing here.
            if(IsEngineRunning)
            {
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, this.GetValue(DataBusKey.IgnitionKey, 0)));
            }
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }

        private void SetBrakeNeedle(DataBusObject obj)
        {
            // The bus value is unboxed as float, so it must hold a boxed float and not another
            // numeric type.
            float _value = (float)obj.Value;
            _fakeNeedles.SetBrakeNeedle(_value, IsEngineRunning, _needleHandler);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        }

        private void OnDestroy()
        {
            coroutineService.StopAllCoroutines(this);
        }
    }
}
