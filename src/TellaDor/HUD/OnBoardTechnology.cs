/*
 * Renders the speed limiter and cruise control indicators, each an icon plus a speed readout, with
 * the icon blinking while its device is preselected. Callers first store state through SetScale,
 * SetSpeedControlDevice, IsExceedingSpeedLimit and SetTargetSpeedInKmH. They then call
 * SetControlDevice, which reads that state to choose between blinking, a steady icon with the
 * target speed, or everything off. Blinking runs as a coroutine on the coroutine service, and a
 * per-device flag both keeps the loop going and prevents a second blink from starting.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using ICoroutineService = TellaDor.Services.ICoroutineService;

namespace TellaDor.HUD
{
    public class OnBoardTechnology
    {
        #region Fields

        private HDES_TP_OnboardTechnology _descriptor;
        protected ICoroutineService _coroutineService;
        /// <summary>
        /// Width value cut out of the readout's mspace tag by SetEmScale, then reused whenever the
        /// readout text is rewritten.
        /// </summary>
        private string _emScale;

        private SpeedControlDevice.Mode _currentMode;
        private SpeedControlDevice.Status _currentStatus;

        /// <summary>
        /// Seconds between blink toggles, so one on-off cycle lasts 0.6 s.
        /// </summary>
        private const float BLINK_RATE = 0.3f;
        /// <summary>
        /// Set by the blink coroutine when it starts and cleared by the stop methods, which ends
        /// its loop; while set, no second blink is started.
        /// </summary>
        private bool _isPreselectedSpeedLimiter;
        private bool _isPreselectedCruiseControl;

        private bool _isExceedSpeedLimit;
        private float _targetSpeedInKmH;

        private IEnumerator<float> limiterCoroutine;
        private IEnumerator<float> cruiseControlCoroutine;

        #endregion

        public OnBoardTechnology(HDES_TP_OnboardTechnology descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public void SetScale(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay)
        {
            _emScale = SetEmScale(unitsDisplay);
        }

        public void SetSpeedControlDevice(SpeedControlDevice.Status currentStatus, SpeedControlDevice.Mode currentMode)
        {
            _currentStatus = currentStatus;
            _currentMode = currentMode;
        }

        public void IsExceedingSpeedLimit(bool value)
        {
            _isExceedSpeedLimit = value;
        }

        public void SetTargetSpeedInKmH(float value)
        {
            _targetSpeedInKmH = value;
        }

        /// <summary>
        /// With the engine off and the key not in start position, both devices are turned off.
        /// Otherwise a preselected device blanks both readouts and blinks; any other status stops
        /// both devices first so no stale icon remains, then redraws the active one.
        /// </summary>
        public void SetControlDevice(bool isEngineRunning, bool StartPositionKey)
        {
            if (isEngineRunning || StartPositionKey)
            {
                if (_currentStatus.Equals(SpeedControlDevice.Status.Preselected))
                {
                    SetKilometer(_descriptor.LimiterSpeed, 0);
                    SetKilometer(_descriptor.CruiseControlSpeed, 0);
                    OnSpeedControlDevicePreselected();
                }
                else
                {
                    ShutOffControlDevice();
                    if (_currentStatus.Equals(SpeedControlDevice.Status.Active))
                    {
                        OnSpeedControlDeviceActive();
                    }
                }
            }
            else
            {
                ShutOffControlDevice();
            }
        }

        private void OnSpeedControlDevicePreselected()
        {
            // Stopping the other device first means only one icon blinks at a time.
            if (_currentMode.Equals(SpeedControlDevice.Mode.SpeedLimiter))
            {
                StopCruiserControl();
                if (!_isPreselectedSpeedLimiter)
                {
                    limiterCoroutine = _coroutineService.StartCoroutine(this, PreselectSpeedLimiter(BLINK_RATE));
                }
            }
            else if (_currentMode.Equals(SpeedControlDevice.Mode.CruiseControl))
            {
                StopSpeedLimiter();
                if (!_isPreselectedCruiseControl)
                {
                    cruiseControlCoroutine = _coroutineService.StartCoroutine(this, PreselectCruiseSpeed(BLINK_RATE));
                }
            }
        }

        private void OnSpeedControlDeviceActive()
        {
            if (_currentMode.Equals(SpeedControlDevice.Mode.SpeedLimiter))
            {
                // Red while the speed is above the limit, white otherwise.
                SetWarningColor(_descriptor.LimiterImage, _isExceedSpeedLimit);
                SetActive(_descriptor.LimiterImage, true);
                SetKilometer(_descriptor.LimiterSpeed, _targetSpeedInKmH);
            }
            else if (_currentMode.Equals(SpeedControlDevice.Mode.CruiseControl))
            {
                SetActive(_descriptor.CruiseControlImage, true);
                SetKilometer(_descriptor.CruiseControlSpeed, _targetSpeedInKmH);
            }
        }

        /// <summary>
        /// Toggles the limiter icon every _blinkRate seconds while the flag stays set; if the loop
        /// ends, the icon is hidden on the way out.
        /// </summary>
        private IEnumerator<float> PreselectSpeedLimiter(float _blinkRate)
        {
            bool lastStatus = false;
            _isPreselectedSpeedLimiter = true;
            SetActive(_descriptor.LimiterImage, false);
            while (_isPreselectedSpeedLimiter)
            {
                lastStatus = !lastStatus;
                SetActive(_descriptor.LimiterImage, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(_blinkRate);
            }

            SetActive(_descriptor.LimiterImage, false);
        }

        /// <summary>
        /// Same blink loop for the cruise control icon, driven by _isPreselectedCruiseControl.
        /// </summary>
        private IEnumerator<float> PreselectCruiseSpeed(float _blinkRate)
        {
            bool lastStatus = false;
            _isPreselectedCruiseControl = true;
            SetActive(_descriptor.CruiseControlImage, false);
            while (_isPreselectedCruiseControl)
            {
                lastStatus = !lastStatus;
                SetActive(_descriptor.CruiseControlImage, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(_blinkRate);
            }

            SetActive(_descriptor.CruiseControlImage, false);
        }

        private void ShutOffControlDevice()
        {
            StopSpeedLimiter();
            StopCruiserControl();
        }

        private void StopCruiserControl()
        {
            // Stops the coroutine only if one was started; the flag and display are cleared either
            // way.
            if (ObjectUtil.IsNotNull(cruiseControlCoroutine))
            {
                _coroutineService.StopCoroutine(this, cruiseControlCoroutine);
            }

            _isPreselectedCruiseControl = false;
            SetActive(_descriptor.CruiseControlImage, false);
            SetKilometer(_descriptor.CruiseControlSpeed, 0);
        }

        private void StopSpeedLimiter()
        {
            if (ObjectUtil.IsNotNull(limiterCoroutine))
            {
                _coroutineService.StopCoroutine(this, limiterCoroutine);
            }

            _isPreselectedSpeedLimiter = false;
            // SetWarningColor writes opaque white, so the hide below must come after it.
            SetWarningColor(_descriptor.LimiterImage, false);
            SetActive(_descriptor.LimiterImage, false);
            SetKilometer(_descriptor.LimiterSpeed, 0);
        }

        /// <summary>
        /// Takes the text between "&lt;mspace=" and the last "em&gt;": for
        /// "&lt;mspace=0.6em&gt;0&lt;/mspace&gt;", start is 8 and end is 11, giving "0.6".
        /// </summary>
        private string SetEmScale(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay)
        {
            string strScale = unitsDisplay.ValueText.text;
            int startIndex = strScale.IndexOf("<mspace=") + "<mspace=".Length;
            int endIndex = strScale.LastIndexOf("em>");
            strScale = strScale.Substring(startIndex, endIndex - startIndex);

            return strScale;
        }

        public void SetWarningColor(Image sprite, bool on)
        {
            if (on)
            {
                sprite.color = Color.red;
            }
            else
            {
                sprite.color = Color.white;
            }
        }

        /// <summary>
        /// Hides the unit and value texts for zero or negative speeds but still writes the text;
        /// the value is truncated, so 87.9 with scale 0.6 becomes
        /// "&lt;mspace=0.6em&gt;87&lt;/mspace&gt;", which SetEmScale can parse again.
        /// </summary>
        private void SetKilometer(AbstractHComponentDescriptor.UnitsDisplay unitsDisplay, float kilometer)
        {
            if (unitsDisplay.UnitsText != null)
            {
                SetActive(unitsDisplay.UnitsText, kilometer > 0);
            }

            if (unitsDisplay.ValueText != null)
            {
                SetActive(unitsDisplay.ValueText, kilometer > 0);
            }

            unitsDisplay.ValueText.text = string.Format("<mspace={0}em>{1}</mspace>", _emScale, (int)kilometer);
        }

        /// <summary>
        /// Keeps the RGB values and sets alpha to fully opaque or fully transparent.
        /// </summary>
        public void SetActive(Graphic graphic, bool set)
        {
            Color c = graphic.color;
            c.a = set ? 1 : 0;
            graphic.color = c;
        }
    }
}
