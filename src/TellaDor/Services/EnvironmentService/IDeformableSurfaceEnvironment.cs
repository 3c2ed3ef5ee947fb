/*
 * Declares the deformable surface environment: its deformation and snow-thickness settings,
 * readiness and environment-event notifications, the replay vehicle assignment, and a collision
 * offset query for a world point.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public delegate void EnvironmentEventDelegate(IEnvironmentEvent environmentEvent, bool isEnabled);

    /// <summary>
    /// Interface to control the reset of deformable surface tile on tires.
    /// </summary>
    public interface IDeformableSurfaceEnvironment
    {
        event EnvironmentEventDelegate OnEnvEvent;
        Camera AdditionalCamera { get; }
        bool EnableDeformation { get; }
        ThicknessSnowMode ThicknessSnowDefault { get; }
        event Action OnDSReady;
        void OnThicknessSnow(bool enable, ThicknessSnowMode thickness);
        void SetReplayVehicle(GameObject replayVehicle);
        float GetCollisionOffset(Vector3 point);
    }

    /// <summary>
    /// Snow thickness presets that OnThicknessSnow takes and ThicknessSnowDefault exposes.
    /// </summary>
    public enum ThicknessSnowMode { Snow0, Snow15, Snow30, Snow40 }
}
