/*
 * Combines brake, handbrake, dead-man, throttle and emergency-stop inputs into commands for the
 * vehicle's IVehicleBrakes component. Each frame the service brake takes the strongest of several
 * demands. An automatic handbrake flag, set on at Init, is cleared by throttle and set again by a
 * delayed coroutine when the dead-man button is still held two seconds after it was pressed.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Rewired;
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class LFBrakeActuatorInput : VehicleComponentInput<IVehicleBrakes>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int BrakeAxis;
        [ActionIdProperty(typeof(RewiredActions))]
        public int HandBrakeAxis = 29;
        [ActionIdProperty(typeof(RewiredActions))]
        public int DeadMan = 450;
        [ActionIdProperty(typeof(RewiredActions))]
        public int Throttle = 26;
        [ActionIdProperty(typeof(RewiredActions))]
        public int EmergencyStopInputAction = 452;
        /// <summary>
        /// Filled by the container.Inject call in BaseInput.Init; Update waits until this service
        /// reports ready.
        /// </summary>
        [Inject]
        private ICoroutineService _coroutineService;
        private bool _automaticHandBrakeOn = true;
        private bool _deadmanAxis;
        private bool _checkingAutoHandBrake;
        public override void Init(IVehicle v, TellaDor.Services.IInputService input)
        {
            base.Init(v, input);
            _automaticHandBrakeOn = true;
        }
        public override void Update()
        {
            if (!isReady || !_coroutineService.IsServiceReady) return;
            var brakeValue = inputService.GetAxis(BrakeAxis);
            var handBrake = inputService.GetAxis(HandBrakeAxis);
            _deadmanAxis = inputService.GetButton(DeadMan);
            var emergencyStopPressed = inputService.GetButton(EmergencyStopInputAction);
            float _throttle = inputService.GetAxis(Throttle);
            // Only one delayed check runs at a time; throttle can clear the automatic handbrake
            // only while the dead-man button is released, and must exceed 0.3.
            if (_deadmanAxis)
            {
                if (!_checkingAutoHandBrake)
                {
                    _coroutineService.StartCoroutine(this, EnableAutomaticHandBrake());
                    _checkingAutoHandBrake = true;
                }
            }
            else if (_throttle > 0.3f)
            {
                _automaticHandBrakeOn = false;
            }

            // Example: brake axis 0.2, dead-man held and throttle 0 give max(0.2, 0.5, 0.3, 0) =
            // 0.5; an emergency stop raises the result to at least 1.
            float deadmanBrakeValue = _deadmanAxis ? 0.5f : 0f;

            var notAccelerateTorque = System.Math.Abs(_throttle) < 0.05f ? 0.3f : 0;
            var emergencyStopPressValue = emergencyStopPressed ? 1f : 0f;
            component.NormalizedHandBrakeTorque = handBrake;
            component.NormalizedBrakeTorque = Mathf.Max(brakeValue, deadmanBrakeValue, notAccelerateTorque, emergencyStopPressValue);
            // The handbrake stays engaged while its axis is above zero or the automatic flag is
            // still set.
            component.HandBrakeEngaged = handBrake > 0 || _automaticHandBrakeOn;
        }

        private IEnumerator<float> EnableAutomaticHandBrake()
        {
            yield return CoroutineUtils.WaitForSeconds(2f);
            // Uses the dead-man state from the latest Update after the wait; a flag that is
            // already set stays set either way.
            _automaticHandBrakeOn = _deadmanAxis || _automaticHandBrakeOn;
            _checkingAutoHandBrake = false;
        }

        public override void Dispose()
        {
            base.Dispose();

            _coroutineService.StopCoroutine(this, EnableAutomaticHandBrake());
        }
    }
}
