/*
 * Provides an output service with no hardware behind it. It reports itself ready at all times and
 * raises OnServiceReady synchronously during GlobalInitialization to any subscriber present then.
 * Every output call is ignored.
 */
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class FakeOutputService :  IOutputService
{
    public string ServiceName => "FakeOutputService";

    public bool IsServiceReady => true;

    public event ServiceReady OnServiceReady;
    /// <summary>
    /// Handlers added to OnServiceFailed are discarded, because both accessors are empty, so this
    /// service never reports a failure.
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed { add { } remove { } }

    public void GlobalInitialization()
    {
        // Subscribers must attach before GlobalInitialization; later ones never get the ready
        // event, though IsServiceReady is already true.
        if (ObjectUtil.IsNotNull(OnServiceReady))
            OnServiceReady(this);
    }

    public void StartFeelingOutput()  { }
    public void SetDefaultFeeling() { }
    public void UpdateSelfAligningTorque(float intensity) { }
    public void PlatformToInitialPosition() { }
    public void SetPlatformAcceleration(Vector3 acceleration) { }
    public void SetPlatformRotation(Vector3 normalizedRotation) {  }
    public void RumbleOnSmoothTerrain(float intensity) { }
    public void RumbleOnRoughTerrain(float intensity) { }
    public void RumbleOnStallSituation() { }
    public void RumbleOnIgnitionSituation(float intensity) { }
    public void RumbleBrakePedal(float intensity) { }
    public void StopRumbling() { }
    public void LockGearbox(bool isLocked) { }
    public void LockSteering(bool isLocked) {  }
    public void WriteValue(BabelSignal signal, float value) {  }

    public void Dispose() { }
    public void SetWheelVibration(float intensity) { }
    public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock) { }
    public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType) { }
    public void UpdateRoad(float friction, float rugosity) { }
}
