/*
 * Moves the fuel and engine-temperature needles toward values supplied by the panel components.
 * Each set call starts a coroutine that eases the needle Pivot's z rotation toward the angle
 * NeedleHandler derives from the value, re-reading the value every frame. The fuel needle uses the
 * bounded easing only when HudData.keepGasolineAngleInBounds is set; otherwise it eases on the raw
 * angle. The temperature needle always uses the bounded easing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class GasolineHandler : MonoBehaviour
    {
        private HDES_TP_Gasoline _descriptor;
        private ICoroutineService _coroutineService;
        private VehicleDatabase.UserVehicleHelper _userVehicleHelper;
        private NeedleHandler _needleHandler;

        public GasolineHandler(HDES_TP_Gasoline descriptor, ICoroutineService coroutineService, VehicleDatabase.UserVehicleHelper userVehicleHelper, NeedleHandler needleHandler)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
            _userVehicleHelper = userVehicleHelper;
            _needleHandler = needleHandler;
        }

        /// <summary>
        /// Each needle that has a Pivot is sent to value 0. SetEngineTemperatureNeedle makes no
        /// Pivot check of its own, so the guard lives in its callers.
        /// </summary>
        internal void SetInitialValues()
        {
            if (ObjectUtil.IsNotNull(_descriptor.FuelNeedle.Pivot))
            {
                SetFuelNeedle(0);
            }

            if (ObjectUtil.IsNotNull(_descriptor.EngineTemperatureNeedle.Pivot))
            {
                SetEngineTemperatureNeedle(0);
            }
        }

        internal void SetEngineTemperatureNeedle(float value)
        {
            _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.EngineTemperatureNeedle, () => { return value; }));
        }

        internal void SetFuelNeedle(float value)
        {
            if(_userVehicleHelper.HudData.keepGasolineAngleInBounds)
            {
                _coroutineService.StartCoroutine(this, SimulatedRotation(_descriptor.FuelNeedle, () => { return value; }));
            }
            else
            {
                _coroutineService.StartCoroutine(this, SimulatedReverseRotation(_descriptor.FuelNeedle, () => { return value; }));
            }  
        }

        private IEnumerator<float> SimulatedReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Works like SimulatedRotation but skips KeepAngleInBounds, so the start is the raw
            // localEulerAngles.z (Unity reports it in 0..360) and the target is the unadjusted
            // CalculateRotation result.
            float _currentValue = needle.Pivot.localEulerAngles.z;
            float _destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            // The target is recomputed from value() before each frame wait, so a changed reading
            // redirects the needle mid-move. The loop ends once it is within 0.1 degrees.
            // Mathf.Lerp clamps its factor to 0..1: with NeedleVelocity*deltaTime = 0.1, each
            // frame covers a tenth of the remaining gap, and a factor of 1 or more snaps straight
            // to the target.
            while(Math.Abs(_destinationValue - _currentValue) > 0.1f)
            {
                _destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));
                yield return CoroutineUtils.WaitForTheNextFrame();
                _currentValue = Mathf.Lerp(_currentValue, _destinationValue, _needleHandler.NeedleVelocity*Time.deltaTime); 
                _needleHandler.SetRotation(needle.Pivot, _currentValue);
            }
        }

        private IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // The starting angle, each target and each step all pass through KeepAngleInBounds, so
            // the distance check and the Lerp work on adjusted angles rather than raw ones.
            float _currentValue = _needleHandler.KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float _destinationValue = _needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value));

            while(Math.Abs(_destinationValue - _currentValue) > 0.1f)
            {
                _destinationValue = _needleHandler.KeepAngleInBounds(_needleHandler.CalculateRotation(needle, _needleHandler.CalculateNeedleValue(needle, value)));
                yield return CoroutineUtils.WaitForTheNextFrame();
                _currentValue = _needleHandler.KeepAngleInBounds(Mathf.Lerp(_currentValue, _destinationValue, _needleHandler.NeedleVelocity*Time.deltaTime)); 
                _needleHandler.SetRotation(needle.Pivot, _currentValue);
            }
        }
    }
}
