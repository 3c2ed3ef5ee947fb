/*
 * Draws the gauge panel's needles and level bars. Each needle move runs as a coroutine that
 * recomputes the destination through the NeedleHandler every frame and eases the pivot's z angle
 * toward it, stopping once it is within 0.1 of the target. Level bars light the first entries of
 * an image array, as many as the value, and show the logo while the value is above zero.
 * Visibility is set through image alpha.
 */
using System.Collections.Generic;
using TellaDor.Services;
using VehicleDatabase;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class PressionHeatBatteryOthersHandler
    {
        #region Fields

        private HDES_TP_PressionHeatBatteryOthers _descriptor;
        private ICoroutineService _coroutineService;
        private UserVehicleHelper _userVehicleHelper;
        private NeedleHandler _needleHandler;

        #endregion

        #region Methods Public

        public PressionHeatBatteryOthersHandler(HDES_TP_PressionHeatBatteryOthers descriptor,
            ICoroutineService coroutineService, UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
            _userVehicleHelper = userVehicleHelper;
            _needleHandler = needleHandler;
        }

        /// <summary>
        /// Zeroes only the needles whose pivot is set, so panels without a needle are left alone.
        /// </summary>
        internal void SetInitialValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.HeatNeedle.Pivot))
            {
                SetHeatNeedle(0f);
            }
            
            if (ObjectUtil.IsNotNull(_descriptor.BarNeedle.Pivot))
            {
                SetBarNeedle(0f);
            }
        }

        internal void SetHeatNeedle(float value)
        {
            // Vehicle data picks the path: bounded rotation when keepHeatAngleInBounds is set,
            // otherwise the rotation without KeepAngleInBounds.
            if (_userVehicleHelper.HudData.keepHeatAngleInBounds)
            {
                _coroutineService.StartCoroutine(this,
                    SimulatedRotation(_descriptor.HeatNeedle, () => { return value; }));
            }
            else
            {
                _coroutineService.StartCoroutine(this,
                    SimulatedReverseRotation(_descriptor.HeatNeedle, () => { return value; }));
            }
        }

        internal void SetBarNeedle(float value)
        {
            // Each call starts a new coroutine, and the lambda captures this call's value.
            _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.BarNeedle, () => { return value; }));
        }

        /// <summary>
        /// With five levels and a value of 3, entries 0 to 2 show and entries 3 and 4 hide; the
        /// logo shows for any value above zero and is skipped when missing.
        /// </summary>
        internal void SetLevels(Image logo, Image[] levels, int value)
        {
            if (ObjectUtil.IsNotNull(logo))
            {
                SetActive(logo, value > 0);
            }

            for (int i = 0; i < levels.Length; i++)
            {
                SetActive(levels[i], value > i);
            }
        }

        internal void OnOilLevel(int value)
        {
            SetLevels(_descriptor.OilOkLogo, _descriptor.OilOKLevel, value);
        }

        internal void OnBatteryLevel(int value)
        {
            SetLevels(_descriptor.BatteryOkLogo, _descriptor.BatteryOkLevel, value);
        }

        #endregion

        #region Methods Private

        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle,
            System.Func<float> value)
        {
            // Starts from the pivot's current local z angle, so a move continues from wherever the
            // needle is.
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));
            // The destination is recomputed on every pass, and Mathf.Lerp clamps its factor to
            // 0..1, so with a factor of 0.1 the angle moves from 0 toward 90 as 9, then 17.1, and
            // so on until within 0.1.
            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                currentValue = Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime);
                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, System.Func<float> value)
        {
            // Like SimulatedReverseRotation, but the start, the destination and every step pass
            // through KeepAngleInBounds.
            var currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));
            while (System.Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = _needleHandler.KeepAngleInBounds(_needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value)));
                yield return CoroutineUtils.WaitForTheNextFrame();
                currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleHandler.NeedleVelocity * Time.deltaTime));
                _needleHandler.SetRotation(needle.Pivot, currentValue);
            }
        }

        public void SetActive(Image sprite, bool set)
        {
            Color c = sprite.color;
            c.a = set ? 1 : 0;
            sprite.color = c;
        }

        #endregion
    }
}
