/*
 * Combines a motion platform and a force feedback device behind one output service.
 * GlobalInitialization starts both devices. Each start callback records its flag and, on failure,
 * raises OnServiceFailed with code 1 for the platform or 2 for force feedback. OnServiceReady is
 * raised once both flags are true. Other methods turn feeling requests into calls on the injected
 * services, and Dispose recentres the platform and stops rumbling.
 */
using TellaDor;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

public class OutputService : MonoBehaviour, IOutputService
{
    [Inject]
    private IPlatformService platform;

    [Inject]
    private IForceFeedbackService ffb;

    private bool platformReady = false;
    private bool forceFeedbackReady = false;

    public string ServiceName => "OutputService";

    /// <summary>
    /// True only after both start callbacks have reported success.
    /// </summary>
    public bool IsServiceReady => platformReady && forceFeedbackReady;

    public void GlobalInitialization()
    {
        // The platform starts first; if both callbacks run synchronously, the platform's callback
        // fires while forceFeedbackReady is still false.
        StartPlatform(OnPlatform);
        StartForceFeedback(OnForceFeedback);
    }

    public void Dispose()
    {
        PlatformToInitialPosition();
        StopRumbling();
    }

    private void OnPlatform(bool status)
    {
        this.platformReady = status;

        if (!status && ObjectUtil.IsNotNull(OnServiceFailed))
            OnServiceFailed(this, ExceptionReason.InitializationErrorLocalized, 1, "Platform Failed");

        // Both callbacks check both flags, so whichever finishes last raises the ready event,
        // whatever the order.
        if (platformReady && forceFeedbackReady && ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    private void OnForceFeedback(bool status)
    {
        this.forceFeedbackReady = status;

        if (!status && ObjectUtil.IsNotNull(OnServiceFailed))
            OnServiceFailed(this, ExceptionReason.InitializationErrorLocalized, 2, "Force Feedback Failed");

        if (platformReady && forceFeedbackReady && ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    private void StartForceFeedback(Action<bool> startedAction)
    {
        ffb.StartForceFeedback(startedAction);
    }

    public void StartFeelingOutput()
    {
        ffb.SetFBBActive(true);
        ffb.SetFBBLock(false);
        ffb.SetVehicleStarted(true);
    }

    public void SetDefaultFeeling()
    {
        // Gives a neutral feeling: wheel values centred at 0.5, road friction 0.5 with no
        // rugosity, and all dynamic inputs at zero.
        UpdateFBBWheel(0.5f, 0.5f, 0.5f);
        UpdateRoad(0.5f, 0.0f);
        UpdateFBBDynamic(0f, 0f, 0f, 0f, 0f);
    }

    public void UpdateSelfAligningTorque(float intensity)
    {
        // The torque intensity goes in the speed slot, with every lateral force and shock set to
        // zero.
        ffb.UpdateFBBDynamic(intensity, 0, 0, 0, 0);
    }

    public void LockGearbox(bool isLocked)
    {
        ffb.SetGearboxLocked(isLocked);
    }

    public void LockSteering(bool isLocked)
    {
        ffb.SetFBBLock(isLocked);
    }

    public void RumbleBrakePedal(float intensity)
    {
        ffb.SetBrakeVibration(intensity);
    }

    public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
    {
        ffb.UpdateFBBWheel(leftPressure, rightPressure, wheelType);
    }

    public void UpdateRoad(float friction, float rugosity)
    {
        ffb.UpdateRoad(friction, rugosity);
    }

    public void SetWheelVibration(float intensity)
    {
        ffb.SetWheelVibration(intensity);
    }

    public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
    {
        ffb.UpdateFBBDynamic(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
    }

    private void StartPlatform(Action<bool> startedAction)
    {
        platform.StartPlatform(startedAction);
    }

    public void PlatformToInitialPosition()
    {
        platform.ToInitialPosition();
    }

    public void SetPlatformAcceleration(Vector3 acceleration)
    {
        platform.UpdateAcceleration(acceleration);
    }

    public void SetPlatformRotation(Vector3 normalizedRotation)
    {
        // Axes are swapped: rotation z becomes roll and rotation x becomes pitch; y is dropped.
        float z = normalizedRotation.x;
        float x = normalizedRotation.z;
        platform.UpdatePitch(x, z); 
    }

    public void RumbleOnSmoothTerrain(float intensity)
    {
        PlayRumble(RumbleType.SmoothTerrain, intensity);
    }

    public void RumbleOnRoughTerrain(float intensity)
    {
        PlayRumble(RumbleType.RoughTerrain, intensity);
    }

    public void RumbleOnStallSituation()
    {
        PlayRumble(RumbleType.StallEffect, 1f);
    }

    public void RumbleOnIgnitionSituation(float intensity)
    {
        PlayRumble(RumbleType.IgnitionEffect, intensity);
    }

    public void StopRumbling()
    {
        platform.StopRumble();
        // Stopping also zeroes the brake pedal vibration, which lives on the force feedback
        // device, not the platform.
        RumbleBrakePedal(0);
    }

    private void PlayRumble(RumbleType type, float intensity)
    {
        // A zero or negative intensity stops all rumbling, brake pedal included, instead of
        // playing the effect.
        if (intensity <= 0)
        {
            StopRumbling();
            return;
        }

        platform.PlayRumble(type, intensity);
    }

    public void WriteValue(BabelSignal signal, float value)
    {
        // Writes straight to Babel and bypasses both injected services.
        BabelInput.SetButtonValue(signal, value);
    }
}
