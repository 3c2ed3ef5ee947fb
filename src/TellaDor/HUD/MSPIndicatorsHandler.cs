/*
 * Abstract base for indicator panels that tracks the engine-running flag and the ignition key from
 * the bus, keeping the key as an int with -1 as the off value. When the key leaves -1, a
 * two-second InitialAnimation forces the indicators on through the subclass and then calls
 * DisplayIndications(false). When the key returns to -1, the indicators are forced off and the
 * animation is stopped. Bar drawing is skipped while the key is -1 or the animation runs.
 */
using System.Collections;
using UnityEngine;

namespace TellaDor.HUD
{
    public abstract class MSPIndicatorsHandler : GenericPanelHandler
    {
        #region Fields

        /// <summary>
        /// -1 means the key is off or no ignition value has been handled yet; any other value
        /// counts as on.
        /// </summary>
        protected int _keyState = -1;

        protected bool _isEngineRunning;
        protected bool _isInitialAnimation;

        #endregion

        #region Methods

        protected abstract void DisplayIndications(bool state);


        #region Initialization Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndications(false);
        }


        protected abstract void ForceDisplayIndicators(bool state);

        #endregion

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Start screen
            if (_keyState == -1)
            {
                // Activate animation
                _keyState = (int) dataBusObject.Value;
                // The coroutine is started by its name, so InitialAnimation must keep that method
                // name for StartCoroutine and StopCoroutine to find it.
                if (_keyState != -1) StartCoroutine("InitialAnimation", 2f);
            }
            else if (_keyState != -1)
            {
                // Deactivate animation
                _keyState = (int) dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    // Stopping by name cancels a pending animation. The flag is cleared here
                    // because the coroutine's own reset never runs once it is stopped.
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }

        protected override void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            // Ignored while the key is off or the animation runs, so the forced display is not
            // overwritten.
            if (_keyState == -1 || _isInitialAnimation) return;

            var rawValue = (float) dataBusObject.Value;
            var minValue = bar.MinValue;
            var maxValue = bar.MaxValue;

            // Segment i lights when the value exceeds min + i·(max − min)/count. With min 0, max
            // 100 and 4 segments, the thresholds are 0, 25, 50 and 75, so a value of 60 lights
            // three segments and 0 lights none.
            for (var i = 0 ; i < bar.BarComponents.Length ; i++)
                SetActive(bar.BarComponents[i], rawValue > (maxValue - minValue) / bar.BarComponents.Length * i + minValue);
        }

        protected void DrawBarFakeValues(float value, AbstractHComponentDescriptor.Bar bar)
        {
            if (_keyState == -1 || _isInitialAnimation) return;

            var rawValue = value;
            var minValue = bar.MinValue;
            var maxValue = bar.MaxValue;

            // Uses the same thresholds as DrawBar but compares inclusively, so a value equal to a
            // threshold lights that segment; for example, 0 lights the first segment.
            for (var i = 0 ; i < bar.BarComponents.Length ; i++)
                SetActive(bar.BarComponents[i], rawValue >= (maxValue - minValue) / bar.BarComponents.Length * i + minValue);
        }

        protected void EnableBar(UnityEngine.UI.Image[] _bar, bool state)
        {
            for (var i = 0 ; i < _bar.Length ; i++)
                SetActive(_bar[i], state);
        }

        protected virtual void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
        }

        #endregion
    }
}
