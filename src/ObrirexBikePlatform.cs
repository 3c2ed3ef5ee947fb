/*
 * Drives a motion platform through SMKBabel using only pitch and longitudinal acceleration.
 * Start-up initialises Babel and, on success, sends command 1 before reporting the result. Pitch
 * and acceleration are cached, so each update resends both values, with the three other slots
 * fixed at 0.5.
 */
using System;
using UnityEngine;

public class ObrirexBikePlatform : IPlatformService
{
    private bool isInit;

    private float babelPitch;
    private float babelAccLongitudinal;

    public void StartPlatform(Action<bool> startedAction)
    {
        isInit = BabelInput.InitBabel();
        if(isInit)
            SMKBabel.MP_sendCommand(1);
        
        startedAction(isInit);
    }

    public void StopPlatform()
    {

    }

    public bool IsPlatfomInitialized()
    {
        return isInit;
    }

    public void ToInitialPosition()
    {

    }

    public void UpdatePitch(float roll, float pitch)
    {
        // Pitch is negated before being rescaled from -1..1 onto 0..1, so its direction is
        // reversed on the platform; roll is ignored.
        babelPitch = -1f * pitch;
        babelPitch = OutputTo3DofConverter.To3DofPitch(babelPitch);
        UpdateDynamicParameters(babelPitch, babelAccLongitudinal);
    }

    public void UpdateAcceleration(float x, float y, float z)
    {
        // Only z is used, rescaled from -1..1 onto 0..1; x and y are dropped.
        babelAccLongitudinal = MathUtils.Scale(z, -1f, 1f, 0f, 1f);
        UpdateDynamicParameters(babelPitch, babelAccLongitudinal);
    }

    public void UpdateAcceleration(Vector3 acceleration)
    {
        UpdateAcceleration(0, 0, acceleration.z);
    }

    private void UpdateDynamicParameters(float pitch, float acc)
    {
        // Argument order follows the native call: pitch, 0.5, acceleration, 0.5, 0.5.
        SMKBabel.MP_updateDynamicParameters(pitch, 0.5f, acc, 0.5f, 0.5f);
    }

    public Vector3 GetCurrentAcceleration()
    {
        return Vector3.zero;
    }

    public void PlayRumble(RumbleType type, float intensity)
    {
        // The rumble type is ignored, and channel 0 is played every time.
        SMKBabel.MP_playRumble(0, intensity);
    }

    public void StopRumble()
    {
        SMKBabel.MP_stopRumble();
    }
}
