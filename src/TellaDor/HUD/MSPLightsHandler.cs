/*
 * Abstract base for light panels that gates bus-driven lamps on the ignition key, runs a
 * two-second start-up animation and blinks the turn signals. The key is kept as an int with -1 as
 * off. When the key leaves -1, InitialAnimation forces the lamps on through the subclass and then
 * calls DisplayIndicators(false); when it returns to -1, the lamps are forced off. ApplyOnPanel
 * and CheckBlinkers both check the key and animation flags. The blinkers run as Unity coroutines
 * whose loops end when their blinking flags are cleared.
 */
using System.Collections;
using TellaDor.Kernel.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class MSPLightsHandler : GenericPanelHandler
    {
        #region Fields

        protected int _keyState = -1;
        /// <summary>
        /// Seconds between toggles, so a full on-off cycle lasts 0.6 seconds.
        /// </summary>
        private const float BlinkRate = 0.3f;

        private bool _isLeftBlinking;
        private bool _isRightBlinking;
        protected bool _isEngineRunning;
        /// <summary>
        /// Kept so that a running blink can be stopped before a new one starts.
        /// </summary>
        private IEnumerator _rightBlinkcoroutine;
        private IEnumerator _LeftBlinkcoroutine;

        protected bool _isInitialAnimation;

        #endregion

        #region Methods

        protected abstract void DisplayIndicators(bool state);


        #region Initialization Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }


        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // With the key on and no animation running, the base class applies the value;
            // otherwise each image for that bus id is hidden.
            if (_keyState != -1 && !_isInitialAnimation)
            {
                base.ApplyOnPanel(dataBusObject);
                return;
            }
            foreach (var image in sprites[dataBusObject.Id])
                SetActive(image, false);
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Start screen
            if (_keyState == -1)
            {
                // Activate animation
                _keyState = (int) dataBusObject.Value;
                // The coroutine is started by name, so renaming InitialAnimation would stop both
                // StartCoroutine and StopCoroutine from finding it.
                if (_keyState != -1) StartCoroutine("InitialAnimation", 2f);
            }
            else if (_keyState != -1)
            {
                // Deactivate animation
                _keyState = (int) dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);
            _isInitialAnimation = false;
        }


        protected abstract void ForceDisplayIndicators(bool state);


        protected virtual void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
        }

        #endregion


        #region Bus read methods

        protected bool TryRead(DataBusKey id)
        {
            DataBusObject dataBusObject;
            var b = databus.TryRead(id, out dataBusObject);
            // Returns true only when the read succeeds and the value, which must be a bool, is
            // true; a key that cannot be read counts as false.
            return b && (bool) dataBusObject.Value;
        }

        #endregion

        #endregion


        #region Blinkers methods

        protected void CheckBlinkers(Image leftBlinkerSprite, Image rightBlinkerSprite)
        {
            // Blinkers run only while the key is on and the start-up animation has finished.
            if (!_isInitialAnimation && _keyState != -1)
            {
                var isLeftBlinkerActive = TryRead(DataBusKey.LeftBlinkerLights);
                var isRightBlinkerActive = TryRead(DataBusKey.RightBlinkerLights);
                var isWarningActive = TryRead(DataBusKey.WarningLights);

                // Clearing a flag makes that side's blink loop exit at its next wake, within one
                // BlinkRate, and hide its image.
                if ((_isLeftBlinking && !(isLeftBlinkerActive || isWarningActive))) _isLeftBlinking = false;
                if ((_isRightBlinking && !(isRightBlinkerActive || isWarningActive))) _isRightBlinking = false;

                // StartCoroutine runs LeftBlink immediately up to its first yield, so
                // _isLeftBlinking is already true when the warning check below reads it.
                if (isLeftBlinkerActive && !_isLeftBlinking)
                {
                    _LeftBlinkcoroutine = LeftBlink(BlinkRate, leftBlinkerSprite);
                    StartCoroutine(_LeftBlinkcoroutine);
                }

                if (isRightBlinkerActive && !_isRightBlinking)
                {
                    _rightBlinkcoroutine = RightBlink(BlinkRate, rightBlinkerSprite);
                    StartCoroutine(_rightBlinkcoroutine);
                }

                // Hazard lights restart both sides together so they blink in phase. For example,
                // if only the left side was blinking, both are stopped and restarted; on the next
                // call both flags are set, so nothing restarts.
                if (isWarningActive && (!_isLeftBlinking || !_isRightBlinking))
                {
                    if (ObjectUtil.IsNotNull(_LeftBlinkcoroutine)) StopCoroutine(_LeftBlinkcoroutine);
                    if (ObjectUtil.IsNotNull(_rightBlinkcoroutine)) StopCoroutine(_rightBlinkcoroutine);

                    _LeftBlinkcoroutine = LeftBlink(BlinkRate, leftBlinkerSprite);
                    StartCoroutine(_LeftBlinkcoroutine);

                    _rightBlinkcoroutine = RightBlink(BlinkRate, rightBlinkerSprite);
                    StartCoroutine(_rightBlinkcoroutine);
                }
            }
            else if (_isLeftBlinking || _isRightBlinking)
            {
                // With the key off or the animation running, both blinks are stopped and both
                // images are hidden at once, without waiting for the loops to exit.
                if (ObjectUtil.IsNotNull(_LeftBlinkcoroutine)) StopCoroutine(_LeftBlinkcoroutine);
                if (ObjectUtil.IsNotNull(_rightBlinkcoroutine)) StopCoroutine(_rightBlinkcoroutine);
                _isRightBlinking = false;
                _isLeftBlinking = false;
                SetActive(leftBlinkerSprite, false);
                SetActive(rightBlinkerSprite, false);
            }
        }

        private IEnumerator LeftBlink(float blinkRate, Image leftBlinkerSprite)
        {
            var lastStatus = false;
            // The image starts hidden and the first pass turns it on; it then toggles every
            // blinkRate seconds while the flag stays set.
            SetActive(leftBlinkerSprite, false);
            _isLeftBlinking = true;
            while (_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(leftBlinkerSprite, lastStatus);
                yield return new WaitForSeconds(blinkRate);
            }
            SetActive(leftBlinkerSprite, false);
        }
        private IEnumerator RightBlink(float blinkRate, Image rightBlinkerSprite)
        {
            var lastStatus = false;
            SetActive(rightBlinkerSprite, false);
            _isRightBlinking = true;
            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(rightBlinkerSprite, lastStatus);
                yield return new WaitForSeconds(blinkRate);
            }
            SetActive(rightBlinkerSprite, false);
        }

        /// <summary>
        /// Unity calls this when the object is destroyed; it stops every coroutine and drops the
        /// stored blink handles.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();
            _LeftBlinkcoroutine = null;
            _rightBlinkcoroutine = null;
        }
        #endregion
    }
}
