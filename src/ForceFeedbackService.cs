/*
 * Forwards force feedback commands to the Babel device layer. Wheel, road and dynamic parameters
 * and the active, lock and started flags go to SMKBabel FFB calls. The vibration channels and the
 * gear lock are written as signal values through BabelInput.SetButtonValue. StartForceFeedback
 * initialises Babel and passes the result to the callback synchronously.
 */
using System;

public class ForceFeedbackService : IForceFeedbackService
{
    public void StartForceFeedback(Action<bool> startedAction)
    {
        startedAction(BabelInput.InitBabel());
    }

    public void SetFBBActive(bool active)
    {
        // The native calls take flags as ints, so true becomes 1 and false becomes 0.
        SMKBabel.FFB_setActive(active ? 1 : 0);
    }

    public void SetFBBLock(bool locked)
    {
        SMKBabel.FFB_setLock(locked ? 1 : 0);
    }

    public void SetVehicleStarted(bool started)
    {
        SMKBabel.FFB_setVehicleStarted(started ? 1 : 0);
    }

    public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
    {
        SMKBabel.FFB_updateWheelParameters(leftPressure, rightPressure, wheelType);
    }

    public void UpdateRoad(float friction, float rugosity)
    {
        SMKBabel.FFB_updateRoadParameters(friction, rugosity);
    }

    public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
    {
       SMKBabel.FFB_updateDynamicParameters(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
    }

    public void SetWheelVibration(float intensity)
    {
        BabelInput.SetButtonValue(BabelSignal.WheelVibration, intensity);
    }

    public void SetGearVibration(float intensity)
    {
        BabelInput.SetButtonValue(BabelSignal.GearVibration, intensity);
    }

    public void SetBrakeVibration(float intensity)
    {
        BabelInput.SetButtonValue(BabelSignal.BrakeVibration, intensity);
    }

    public void SetClucthVibration(float intensity)
    {
        BabelInput.SetButtonValue(BabelSignal.ClutchVibration, intensity);
    }

    public void SetRPMVibration(float intensity)
    {
        BabelInput.SetButtonValue(BabelSignal.RPMVibration, intensity);
    }

    public void SetGearboxLocked(bool isLocked)
    {
        // Convert.ToSingle maps true to 1f and false to 0f, so the gear lock travels as a float
        // signal like the vibrations.
        BabelInput.SetButtonValue(BabelSignal.GearLock, Convert.ToSingle(isLocked));
    }

}
