using System;
using UnityEngine;

/// <summary>
/// Motion platform under the simulator's seat (3DOF platform, Babel bike platform).
/// PlatformService drives the 3DOF platform; FakePlatformService stands in when there is none.
/// </summary>
public interface IPlatformService
{
    void StartPlatform(Action<bool> startedAction);

    void StopPlatform();

    bool IsPlatfomInitialized();

    void ToInitialPosition();

    void UpdatePitch(float roll, float pitch);

    void UpdateAcceleration(float x, float y, float z);

    void UpdateAcceleration(Vector3 acceleration);

    Vector3 GetCurrentAcceleration();

    void PlayRumble(RumbleType type, float intensity);

    void StopRumble();
}
