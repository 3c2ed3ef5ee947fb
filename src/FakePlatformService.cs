/*
 * Answers motion platform calls with no device behind them: start-up reports success at once, yet
 * IsPlatfomInitialized stays false, acceleration reads as zero and every other call does nothing.
 */
using System;
using UnityEngine;

public class FakePlatformService : IPlatformService
{
    public void StartPlatform(Action<bool> startedAction)
    {
        startedAction(true);
    }

    public void StopPlatform()
    {

    }

    public bool IsPlatfomInitialized()
    {
        // Returns false even after StartPlatform has reported success.
        return false;
    }

    public void ToInitialPosition()
    {

    }

    public void UpdatePitch(float roll, float pitch)
    {

    }

    public void UpdateAcceleration(float x, float y, float z)
    {

    }

    public void UpdateAcceleration(Vector3 acceleration)
    {

    }

    public Vector3 GetCurrentAcceleration()
    {
        return Vector3.zero;
    }

    public void PlayRumble(RumbleType type, float intensity)
    {

    }

    public void StopRumble()
    {

    }
}
