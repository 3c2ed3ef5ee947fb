/*
 * Drives a three-axis motion platform through SMK3DOFHandler. StartPlatform runs an initialisation
 * coroutine on the injected coroutine service, so the result reaches the callback frames later.
 * Roll, pitch and acceleration are cached in platform units, and each update resends all five
 * motion values together.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public partial class PlatformService : IPlatformService
{
    [Inject]
    private ICoroutineService coroutineService;

    private bool isActive;

    private Vector2 _pitch;

    private Vector3 _acceleration;

    /// <summary>
    /// Cached values start at 0.5, the same values ToInitialPosition sends.
    /// </summary>
    public PlatformService()
    {
        _pitch = new Vector2(0.5f, 0.5f);
        _acceleration = new Vector3(0.5f, 0.5f, 0.5f);
    }

    public void StartPlatform(Action<bool> startedAction)
    {
        coroutineService.StartCoroutine(this, InitPlatform(startedAction));
    }

    private IEnumerator<float> InitPlatform(Action<bool> startedAction)
    {
        // A non-positive result from Start3DOF fails at once, without sending any command.
        if (SMK3DOFHandler.Start3DOF() <= 0)
        {
            startedAction(false);
            yield break;
        }

        bool activated = false;
        // Sends command 1 up to 10 times and waits two frames after each, stopping when status 0
        // reads non-zero; success takes at least two frames and failure about twenty.
        for (int i = 0; i < 10; ++i)
        {
            SMK3DOFHandler.SendCommand3DOF(1, 0);
            yield return 0; //necesita de dos frames
            yield return 0;
            if(SMK3DOFHandler.GetStatus3DOF(0) != 0)
            {
                activated = true;
                break;
            }
        }

        this.isActive = activated;

        startedAction(activated);
    }

    public bool IsPlatfomInitialized()
    {
        return isActive;
    }

    public void StopPlatform()
    {
        SMK3DOFHandler.Close3DOF();
    }

    public void ToInitialPosition()
    {
        SMK3DOFHandler.UpdateMotion3DOF(0.5f, 0.5f, 0.5f, 0.5f, 0.5f);
    }

    public void UpdatePitch(float roll, float pitch)
    {
        UpdatePitch(new Vector2(roll, pitch));
    }

    private void UpdatePitch(Vector2 pitch)
    {
        _pitch = OutputTo3DofConverter.To3DofPitch(pitch);
        UpdateMotion();
    }

    public void UpdateAcceleration(float x, float y, float z)
    {
        UpdateAcceleration(new Vector3(x, y, z));
    }

    public void UpdateAcceleration(Vector3 acceleration)
    {
        _acceleration = OutputTo3DofConverter.To3DofAcceleration(acceleration);
        UpdateMotion();
    }

    private void UpdateMotion()
    {
        // Argument order: roll, pitch, then the converted acceleration x, y and z.
        SMK3DOFHandler.UpdateMotion3DOF(_pitch.x, _pitch.y, _acceleration.x, _acceleration.y, _acceleration.z);
    }

    public Vector3 GetCurrentAcceleration()
    {
        // Converts the cached platform acceleration back to vehicle axes; before any update it
        // converts the 0.5 defaults.
        return OutputTo3DofConverter.ToVehicleAcceleration(_acceleration);
    }

    public void PlayRumble(RumbleType type, float intensity)
    {
        SMK3DOFHandler.PlayRumble3DOF(type.Value, intensity);
    }

    public void StopRumble()
    {
        SMK3DOFHandler.StopRumble3DOF();
    }
}
