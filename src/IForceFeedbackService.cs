using System;

/// <summary>
/// Force feedback of the simulator's controls (steering wheel, pedals, gearbox) through the Babel board.
/// ForceFeedbackService drives the board; FakeForcefeedbackService stands in when there is none.
/// </summary>
public interface IForceFeedbackService
{
    void StartForceFeedback(Action<bool> startedAction);

    void SetFBBActive(bool active);

    void SetFBBLock(bool locked);

    void SetVehicleStarted(bool started);

    void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);

    void UpdateRoad(float friction, float rugosity);

    void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);

    void SetWheelVibration(float intensity);

    void SetGearVibration(float intensity);

    void SetBrakeVibration(float intensity);

    void SetClucthVibration(float intensity);

    void SetRPMVibration(float intensity);

    void SetGearboxLocked(bool isLocked);
}
