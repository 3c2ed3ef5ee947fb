/*
 * Declares the cruise control and speed limiter of a vehicle. The interface covers enabling each
 * function, preselecting, and activating with the current or a memorized speed. It also covers
 * stepping the cruise speed or speed limit up and down, reading mode, status and target speed, and
 * two events for mode and status changes.
 */
using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The speed control device of a vehicle: cruise control or speed limiter.
    /// </summary>
    public interface ISpeedControlDevice
    {
        bool IsCruiseControlActive { get; }
        void ActiveAndSetCurrentSpeedAsCruiseSpeed();
        void ActiveAndSetCurrentSpeedAsSpeedLimit();
        void ActiveAndSetMemorizedSpeedAsCruiseSpeed();
        void ActiveAndSetMemorizedSpeedAsSpeedLimit();
        void ContinuousDecreaseCruiseSpeed();
        void ContinuousIncreaseCruiseSpeed();
        float CruiseSpeed { get; }
        SpeedControlDevice.Mode CurrentMode { get; }
        SpeedControlDevice.Status CurrentStatus { get; }
        void Deactive();
        void DecreaseCruiseSpeed();
        void DecreaseSpeedLimit();
        void IncreaseCruiseSpeed();
        void IncreaseSpeedLimit();
        bool IsActive { get; }
        bool IsCruiseControlEnabled { get; }
        bool IsPreselected { get; }
        bool IsSpeedLimiterEnabled { get; }
        bool IsTriyingMoveFasterThanSpeedLimit { get; }
        void LongDecreaseSpeedLimit();
        void LongIncreaseSpeedLimit();
        event Action OnModeChanged;
        event Action OnStatusChanged;
        void Preselect();
        void SetCruiseControlEnabled(bool e);
        void SetSpeedLimiterEnabled(bool e);
        /// <summary>
        /// Takes the driver's throttle, brake and clutch pedal values and the retarder lever flag
        /// in a single call, so the device sees all of them together.
        /// </summary>
        void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever);
        float SpeedLimit { get; }
        float TargetSpeedInKmH { get; }
    }
}
