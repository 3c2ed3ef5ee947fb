/*
 * Provides force feedback calls with no device behind them: start-up reports success at once
 * through the callback and every other call is a no-op, so callers that wait on the start callback
 * carry on without hardware.
 */
using System;

public class FakeForcefeedbackService : IForceFeedbackService
{
    public void StartForceFeedback(Action<bool> startedAction)
    {
        // The callback runs synchronously inside this call, before StartForceFeedback returns.
        startedAction(true);
    }

    public void SetFBBActive(bool active)
    {

    }

    public void SetFBBLock(bool locked)
    {
        
    }

    public void SetVehicleStarted(bool started)
    {
        
    }

    public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
    {
        
    }

    public void UpdateRoad(float friction, float rugosity)
    {

    }

    public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
    {

    }

    public void SetWheelVibration(float intensity)
    {

    }

    public void SetGearVibration(float intensity)
    {

    }

    public void SetBrakeVibration(float intensity)
    {

    }

    public void SetClucthVibration(float intensity)
    {

    }

    public void SetRPMVibration(float intensity)
    {

    }

    public void SetGearboxLocked(bool isLocked)
    {

    }
}
